/*
 * WPF user control whose constructor builds its XAML-declared content.
 */
using System.Windows.Controls;
namespace MelmeNex.Controls
{
    public partial class AppTitleBar : UserControl
    {
        public AppTitleBar()
        {
            InitializeComponent();
        }
    }
}
