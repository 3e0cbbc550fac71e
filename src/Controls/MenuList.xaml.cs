using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A title and a drop-down list; handlers receive the ComboBox as sender.
    /// </summary>
    public partial class MenuList : UserControl
    {
        public MenuList()
        {
            InitializeComponent();
        }
    }
}
