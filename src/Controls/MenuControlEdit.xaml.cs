using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A title and a text box.
    /// </summary>
    public partial class MenuControlEdit : UserControl
    {
        public MenuControlEdit()
        {
            InitializeComponent();
        }
    }
}
