using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNex.Controls
{
    /// <summary>
    /// An on/off slider drawing; the row that holds it takes the clicks and calls SetSwitch.
    /// </summary>
    public partial class SettingSwitch : UserControl
    {
        public bool on;

        public SettingSwitch()
        {
            InitializeComponent();
            IsEnabledChanged += (s, e) => Update();
            Update();
        }

        public void SetSwitch(bool bOn)
        {
            on = bOn;
            Update();
        }

        /// <summary>
        /// Redraws for the current state: the knob right and the track coloured when on, and the
        /// track greyed while disabled.
        /// </summary>
        public void Update()
        {
            knob.HorizontalAlignment = on ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            if (!IsEnabled)
                track.Background = Brushes.DarkGray;
            else
                track.Background = on ? Brushes.SteelBlue : Brushes.LightGray;
        }
    }
}
