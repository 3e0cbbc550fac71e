using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A menu row: title and second title under a transparent hit button. dataTextStr and
    /// dataTextStr2 carry tags that the row's handlers read back.
    /// </summary>
    public partial class MenuSelection : UserControl
    {
        public string dataTextStr = "";
        public string dataTextStr2 = "";

        bool _selected;

        public MenuSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the row as the chosen one.
        /// </summary>
        public bool selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                selectRect.Fill = value ? Brushes.LightSteelBlue : Brushes.Transparent;
            }
        }
    }
}
