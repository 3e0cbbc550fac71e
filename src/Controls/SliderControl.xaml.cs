/*
 * Wraps a slider with left and right step buttons and a rectangle whose width grows with the
 * value. SetMaxMinStep must run before the indicator tracks anything, because it derives the width
 * per unit from the rectangle's initial width and subscribes the value handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelmeNex.Controls
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>
    public partial class SliderControl : UserControl
    {
        /// <summary>
        /// Pixels of indicator width per unit of slider value.
        /// </summary>
        double indicatorWidthUnit = 1.0;
        /// <summary>
        /// Width correction that makes the indicator start at zero at the minimum. With min -10,
        /// max 10 and a width of 200, the unit is 10 and the offset 100, so a value of 0 gives a
        /// width of 100.
        /// </summary>
        double offset;
        double sliderStep;

        public SliderControl()
        {
            InitializeComponent();

            this.leftButton.Click += OnLeftBotton;
            this.rightButton.Click += OnRightButton;
        }

        /// <summary>
        /// The buttons move the value by sliderStep, and the Slider holds the result within Minimum
        /// and Maximum.
        /// </summary>
        private void OnRightButton(object sender, RoutedEventArgs e)
        {
            this.mainSlider.Value += this.sliderStep;
        }

        private void OnLeftBotton(object sender, RoutedEventArgs e)
        {
            this.mainSlider.Value -= this.sliderStep;
        }

        private void OnSliderValChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.indicatorRect.Width = (this.indicatorWidthUnit * (e.NewValue)) + this.offset;
            //check for min val and set indicator width to 1 in case of -ve val
            if (e.NewValue <= this.mainSlider.Minimum)
                this.indicatorRect.Width = 1;
        }

        public void SetMaxMinStep(double min, double max, double step)
        {
            this.mainSlider.Minimum = min;
            this.mainSlider.Maximum = max;
            this.indicatorWidthUnit = this.indicatorRect.Width / (max - min);
            this.indicatorRect.Width = 0;
            // Both branches come to minus min times the unit, so the width works out to the unit
            // times (value - min).
            if(min<0)
                this.offset = Math.Abs(min) * this.indicatorWidthUnit;
            else
                this.offset = -(Math.Abs(min) *this.indicatorWidthUnit);
            this.sliderStep = step;
            // Only a non-negative offset, which happens when min is zero or less, is used as the
            // starting width; otherwise the width stays at 0.
            if(this.offset>=0)
                this.indicatorRect.Width = this.offset;
            this.mainSlider.ValueChanged += OnSliderValChanged;
            
        }

        /// <summary>
        /// Marking the touch as handled stops it from bubbling to parent elements.
        /// </summary>
        private void mainSlider_TouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

    }
}
