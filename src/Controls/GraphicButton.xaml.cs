using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// Shows any content (a graphic or its name) under a transparent hit button.
    /// </summary>
    public partial class GraphicButton : UserControl
    {
        public GraphicButton()
        {
            InitializeComponent();
        }
    }
}
