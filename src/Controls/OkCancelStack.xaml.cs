/*
 * Labels an OK and Cancel button pair from localized resources. OK is the default button for Enter
 * and Cancel is the cancel button for Escape; no click handlers are attached here.
 */
using MelmeNex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// Interaction logic for OkCancelStack.xaml
    /// </summary>
    public partial class OkCancelStack : UserControl
    {
        public OkCancelStack()
        {
            InitializeComponent();

            this.okButton.title.Text = Properties.Resources.OkString;
            this.okButton.hitButton.IsDefault = true;
            
            this.cancelButton.title.Text = Properties.Resources.CancelString;
            this.cancelButton.hitButton.IsCancel = true;
        }
    }
}
