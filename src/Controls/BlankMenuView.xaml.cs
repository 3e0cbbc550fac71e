using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// An empty page, shown before any settings have been read.
    /// </summary>
    public partial class BlankMenuView : UserControl
    {
        public BlankMenuView()
        {
            InitializeComponent();
        }
    }
}
