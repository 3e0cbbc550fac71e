using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A title and an editable drop-down: a value that is not in the list can be typed.
    /// </summary>
    public partial class MenuControlDropList : UserControl
    {
        public MenuControlDropList()
        {
            InitializeComponent();
        }
    }
}
