/*
 * Lets the user enter a custom paper width and length, shown in millimetres or inches depending on
 * the app setting and returned in millimetres. One shared on-screen calculator edits whichever of
 * the two fields is selected. Its currentVal property is data-bound to the selected field's text.
 * Switching fields clears that binding, freezes the other field's text and binds the newly
 * selected field. OK parses both texts, converts them back to millimetres and checks the limits,
 * and it closes with a true dialog result only when every check passes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MelmeNex.Controls;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for EditPaperSizesDialog.xaml
    /// </summary>
    public partial class EditPaperSizesDialog : System.Windows.Window
    {
        /// <summary>
        /// Units label for the current setting; the field handlers reassign it as well as the
        /// constructor.
        /// </summary>
        string unitsStr;
        /// <summary>
        /// Millimetres per displayed unit: 1 in millimetre mode and 25.4 in inch mode, used to turn
        /// stored millimetre values into display values.
        /// </summary>
        double divisor;
        /// <summary>
        /// Public results in millimetres; OnOk assigns them before validating, so after a rejected
        /// OK they hold the rejected entries, not the originals.
        /// </summary>
        public double currentWidthMM = 0;
        public double currentLengthMM = 0;
        /// <summary>
        /// Field selected by the most recent button click; null until the first click.
        /// </summary>
        TwoLineSwitchButton lastButton = null;

        public EditPaperSizesDialog(userPaperSizeMM userPaperSize)
        {
            InitializeComponent();
            divisor = 1;
            currentWidthMM = userPaperSize.width;
            currentLengthMM = userPaperSize.length;
            App app = Application.Current as App;
            // Inch mode divides by 25.4 for display, so 215.9 mm appears as 8.5, and limits the
            // width entry to 2 calculator characters instead of 3.
            if (app.appSettings.usesMM)
            {
                unitsStr = Properties.Resources.mmString;
                calc.SetMaxCharacters(3);
            }
            else
            {
                unitsStr = Properties.Resources.InchesString;
                divisor = 25.4;
                calc.SetMaxCharacters(2);
            }
            this.WidthButton.topText.Text = Properties.Resources.WidthString;
            this.LengthButton.topText.Text = Properties.Resources.LengthString;
            this.WidthButton.bottomText2.Text = unitsStr;
            this.LengthButton.bottomText2.Text = unitsStr;
            this.WidthButton.hitButton.Click += OnWidthButton;
            this.LengthButton.hitButton.Click += OnLengthButton;
            // The width field starts selected, so its value goes into the calculator and reaches
            // the screen through the binding set up below, while the length text is written
            // directly.
            calc.SetCurrentValue((userPaperSize.width / divisor).ToString("0.0"));
            this.LengthButton.bottomText.Text = (userPaperSize.length / divisor).ToString("0.0");
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("currentVal");
            binding.Source = calc;
            // From here the width text follows every change to calc.currentVal.
            System.Windows.Data.BindingOperations.SetBinding(this.WidthButton.bottomText, TextBlock.TextProperty, binding);
            this.okStack.okButton.hitButton.Click += OnOk;
            this.title.Text = Properties.Resources.EditCustomPaperSizesString;
            WidthButton.selected = true;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            App app = Application.Current as App;
            double newWidthMM, newLengthMM;
            // A text that fails to parse leaves 0, which the minimum checks below then reject.
            Double.TryParse(WidthButton.bottomText.Text, out newWidthMM);
            Double.TryParse(LengthButton.bottomText.Text, out newLengthMM);
            // Inch entries are multiplied back by 25.4, so 8.5 becomes 215.9 mm before the limits
            // are applied.
            if (!app.appSettings.usesMM)
            {
                newWidthMM = newWidthMM * 25.4;
                newLengthMM = newLengthMM * 25.4;
            }
            currentWidthMM = newWidthMM;
            currentLengthMM = newLengthMM;

            // checking newLengthMM and newWidthMM values
            bool error = false;
            // Each failing check overwrites this message, so only the last failure is reported: a
            // width of 100 mm with a length of 20000 mm shows only the too-large length message.
            string errorMessage = "";
            if(app.appSettings.usesMM)
            {
                if (currentWidthMM < 150)
                {
                    error = true;
                    errorMessage = Properties.Resources.WidthTooSmallString;
                }
                if (currentLengthMM < 80)
                {
                    error = true;
                    errorMessage = Properties.Resources.LengthTooSmallString;
                }
                if (currentLengthMM > 15240)
                {
                    error = true;
                    errorMessage = Properties.Resources.LengthTooLargeString;
                }
            }
            else
            {
                // Inch-mode limits are also compared in millimetres: a width of 5.5 inches becomes
                // 139.7 mm, which is below 6 × 25.4 = 152.4 and fails, and the length must reach
                // 81.28 mm, which is 3.2 inches.
                if (currentWidthMM < 6 * 25.4)
                {
                    error = true;
                    errorMessage = Properties.Resources.WidthTooSmallString;
                }
                if (currentLengthMM < 81.28)
                {
                    error = true;
                    errorMessage = Properties.Resources.LengthTooSmallString;
                }
                if (currentLengthMM > 15240)
                {
                    error = true;
                    errorMessage = Properties.Resources.LengthTooLargeString;
                }
            }


            // On failure the dialog stays open with the entered values still in both fields.
            if (error)
            {
                MessageBox.Show(Properties.Resources.ErrorString + ": " + errorMessage);
                return;
            }
                
            this.DialogResult = true;
            this.Close();
        }

        private void OnLengthButton(object sender, RoutedEventArgs e)
        {
            // The width text is read before the binding is cleared, because clearing it drops the
            // bound value from the text block.
            var widthStr = WidthButton.bottomText.Text;
            System.Windows.Data.BindingOperations.ClearBinding(WidthButton.bottomText, TextBlock.TextProperty);
            // Coming from the width field, the calculator holds the latest width, so that value is
            // written as fixed text; on a first click or a repeated length click the saved text is
            // put back.
            if (lastButton != LengthButton && lastButton != null)
            {
                WidthButton.bottomText.Text = this.calc.currentVal;
            }
            else
            {
                WidthButton.bottomText.Text = widthStr;
            }
            lastButton = LengthButton;
            App app = Application.Current as App;
            if (app.appSettings.usesMM)
            {
                unitsStr = Properties.Resources.mmString;
                // Length allows 5 calculator characters in millimetres and 2 in inches.
                calc.SetMaxCharacters(5);
            }
            else
            {
                unitsStr = Properties.Resources.InchesString;
                calc.SetMaxCharacters(2);
            }
            // Loading the length text into the calculator before binding keeps the displayed
            // length unchanged at the moment of switching.
            calc.SetCurrentValue(LengthButton.bottomText.Text);
            LengthButton.selected = true;
            WidthButton.selected = false;
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("currentVal");
            binding.Source = calc;
            System.Windows.Data.BindingOperations.SetBinding(this.LengthButton.bottomText, TextBlock.TextProperty, binding);
        }


        private void OnWidthButton(object sender, RoutedEventArgs e)
        {
            System.Windows.Data.BindingOperations.ClearBinding(LengthButton.bottomText, TextBlock.TextProperty);
            // Only when switching from the length field is its text frozen at the calculator's
            // current value.
            if (lastButton != WidthButton && lastButton != null)
            {
                LengthButton.bottomText.Text = this.calc.currentVal;
            }
            lastButton = WidthButton;
            App app = Application.Current as App;
            if (app.appSettings.usesMM)
            {
                unitsStr = Properties.Resources.mmString;
                calc.SetMaxCharacters(3);
            }
            else
            {
                unitsStr = Properties.Resources.InchesString;
                calc.SetMaxCharacters(2);
            }
            // The calculator restarts from the width text, so earlier edits to the width are kept.
            calc.SetCurrentValue(WidthButton.bottomText.Text);
            LengthButton.selected = false;
            WidthButton.selected = true;
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("currentVal");
            binding.Source = calc;
            System.Windows.Data.BindingOperations.SetBinding(this.WidthButton.bottomText, TextBlock.TextProperty, binding);
        }
    }
}
