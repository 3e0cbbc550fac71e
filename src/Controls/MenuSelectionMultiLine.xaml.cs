using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A menu row whose title wraps over several lines.
    /// </summary>
    public partial class MenuSelectionMultiLine : UserControl
    {
        public MenuSelectionMultiLine()
        {
            InitializeComponent();
        }
    }
}
