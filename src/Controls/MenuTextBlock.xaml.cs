using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A line of text in a menu, with no action.
    /// </summary>
    public partial class MenuTextBlock : UserControl
    {
        public MenuTextBlock()
        {
            InitializeComponent();
        }
    }
}
