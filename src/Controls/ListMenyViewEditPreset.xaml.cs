/*
 * Shows a read-only preset editing view whose main content shows the given graphic name and whose
 * back button is labelled BACK.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// Interaction logic for ListMenyViewEditPreset.xaml
    /// </summary>
    public partial class ListMenyViewEditPreset : UserControl
    {
        public ListMenyViewEditPreset(string graphicName)
        {
            InitializeComponent();
            contentControl1.Content = graphicName;
            BackButton.contentControl1.Content = "BACK";
        }
    }
}
