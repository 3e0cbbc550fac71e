using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A title and a password box.
    /// </summary>
    public partial class MenuControlPassword : UserControl
    {
        public MenuControlPassword()
        {
            InitializeComponent();
        }
    }
}
