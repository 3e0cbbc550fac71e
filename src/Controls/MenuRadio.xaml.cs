using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A radio row; its owner shows or hides the Selected mark.
    /// </summary>
    public partial class MenuRadio : UserControl
    {
        public MenuRadio()
        {
            InitializeComponent();
        }
    }
}
