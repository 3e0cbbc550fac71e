/*
 * A menu row that pairs a title with a toggle switch and a text label showing the switch's state.
 * The label comes from GetSettingText, which uses the app's shared on/off wording unless
 * SetOnOffText has supplied custom words. Init sets the starting state, and each click flips the
 * switch and refreshes the label. SetTitleText measures the rendered title to decide whether the
 * label is shown and whether the title box must be narrowed.
 */
using MelmeNex.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNex.Controls
{
    public partial class MenuSelectionSwitch : UserControl
    {
        /// <summary>
        /// The running Application cast to App, used only for its BooltoOnOffStr wording.
        /// </summary>
        private App pApp = (App)System.Windows.Application.Current;

        private string onText = Properties.Resources.OnString;
        private string offText = Properties.Resources.OffString;

        /// <summary>
        /// Becomes true once SetOnOffText runs; from then on onText and offText replace the app's
        /// wording for every label refresh.
        /// </summary>
        private bool onOffSet;

        public string dataTextStr = "";

        public MenuSelectionSwitch()
        {
            InitializeComponent();
            TitleVBox.Width = 320 ;
        }

        /// <summary>
        /// Enables or disables both the row and the inner switch, then calls Update so the switch
        /// can redraw for its new enabled state.
        /// </summary>
        public void EnbleSwitch(bool on)
        {
            IsEnabled = on;
            onSwitch.IsEnabled = on;
            onSwitch.Update();
        }

        private void OnChangeLanguage()
        {
            this.setting.Text = pApp.BooltoOnOffStr(onSwitch.on);
        }

        public void SetSwitch(bool on)
        {
            // While the row is disabled the call is ignored, so neither the switch nor the label
            // changes.
            if (IsEnabled)
            {
                this.onSwitch.SetSwitch(on);
                this.setting.Text = GetSettingText(on);
            }
        }

        public void SetOnOffText(string onTextStr, string offTextStr)
        {
            onOffSet = true;
            onText = onTextStr;
            offText = offTextStr;
        }

        private string GetSettingText(bool on)
        {
            if(!onOffSet)
            {
                return pApp.BooltoOnOffStr(on);
            }
            else
            {
                if (on)
                    return onText;
                else
                    return offText;
            }
        }

        public void SetTitleText(string titlestr, int maxStringWidth, bool useOnOffText = true, bool onoffAutoSaveSpace = true)
        {
            double maxWidth = maxStringWidth;


            // Measures the title joined with each state word and keeps the wider result. If it
            // passes 450 units, the label is dropped to save space even when the caller asked for
            // it.
            if (onoffAutoSaveSpace == true)
            {
                //if we are using on off text do not show abreviated On and Off
                Size sOnWidth = this.MeasureString(titlestr + onText);
                Size sOffWidth = this.MeasureString(titlestr + offText);

                double maxW = 0;
                if (sOnWidth.Width > sOffWidth.Width)
                    maxW = sOnWidth.Width;
                else
                    maxW = sOffWidth.Width;

                if (maxW > 450)
                {
                    useOnOffText = false;
                }

            }

            // Without the label, the setting text is collapsed and only the title is shown.
            if (useOnOffText == false)
            {
                this.setting.Visibility = Visibility.Collapsed;
                this.title.Text = titlestr;
            }

            //setup title property to the assumption of a short title
            this.title.Text = titlestr + Properties.Resources.OffString;

            // Measuring the title with the off word appended reserves room for it. If a title
            // measures 380 against a maxStringWidth of 320, the title box is narrowed to 320;
            // otherwise it keeps its width.
            Size sizeToFit = this.MeasureString(this.title.Text);

            if (sizeToFit.Width > maxWidth)
            {
                this.TitleVBox.Width = maxWidth;

            }

            this.title.Text = titlestr;
        }

        /// <summary>
        /// Returns the width and height the text would take in the title's current font family,
        /// style, weight, stretch and size, at a pixels-per-dip of 1.
        /// </summary>
        private Size MeasureString(string candidate)
        {

            var formattedText = new FormattedText(
            candidate,
            System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            new Typeface(this.title.FontFamily, this.title.FontStyle, this.title.FontWeight, this.title.FontStretch),
                this.title.FontSize,
                Brushes.Black,
                new NumberSubstitution(),
                1);

            return new Size(formattedText.Width, formattedText.Height);

        }

        public void Init(string titlestr, bool on)
        {
            this.onSwitch.SetSwitch(on);

            // A colon and space are appended so that the state label reads on from the title.
            this.title.Text = titlestr + ": ";

            this.setting.Text = GetSettingText(this.onSwitch.on);
        }

        /// <summary>
        /// Each click inverts the current switch state and then rewrites the label from the new
        /// state.
        /// </summary>
        private void hitButton_Click(object sender, RoutedEventArgs e)
        {
            //setup indicators
            this.onSwitch.SetSwitch(!this.onSwitch.on);

            this.setting.Text = GetSettingText(this.onSwitch.on);
        }
    }
}
