using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A button with a caption over a value and its unit; selected frames it as the one being
    /// edited.
    /// </summary>
    public partial class TwoLineSwitchButton : UserControl
    {
        bool _selected;

        public TwoLineSwitchButton()
        {
            InitializeComponent();
        }

        public bool selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                frame.BorderBrush = value ? Brushes.SteelBlue : Brushes.LightGray;
            }
        }
    }
}
