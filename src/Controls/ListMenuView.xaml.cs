using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A menu page: back button (collapsed until a caller shows it), title and a scrolling list of
    /// rows.
    /// </summary>
    public partial class ListMenuView : UserControl
    {
        /// <summary>
        /// graphicName is placed as the content of the top content control, as in
        /// ListMenyViewEditPreset.
        /// </summary>
        public ListMenuView(string graphicName) : this()
        {
            contentControl1.Content = graphicName;
        }

        public ListMenuView()
        {
            InitializeComponent();
            BackButton.contentControl1.Content = "BACK";
        }
    }
}
