using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A captioned button: the title is drawn under a transparent hit button that takes the clicks.
    /// </summary>
    public partial class DialogButton : UserControl
    {
        public DialogButton()
        {
            InitializeComponent();
        }
    }
}
