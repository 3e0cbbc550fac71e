using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Controls
{
    /// <summary>
    /// A numeric keypad. currentVal is the typed value, with change notification so that a text
    /// can be bound to it.
    /// </summary>
    public partial class Calculator : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _currentVal = "";
        int maxCharacters = 5;
        /// <summary>
        /// Set by SetCurrentValue: the first key then starts a new value instead of appending.
        /// </summary>
        bool replaceOnNextKey;

        public Calculator()
        {
            InitializeComponent();
        }

        public string currentVal
        {
            get { return _currentVal; }
            private set
            {
                _currentVal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("currentVal"));
            }
        }

        /// <summary>
        /// The most digits allowed before the decimal point.
        /// </summary>
        public void SetMaxCharacters(int max)
        {
            maxCharacters = max;
        }

        public void SetCurrentValue(string value)
        {
            currentVal = value;
            replaceOnNextKey = true;
        }

        /// <summary>
        /// Digits are appended up to the limit, one decimal point and one digit after it are
        /// allowed, and C clears the value.
        /// </summary>
        private void OnKey(object sender, RoutedEventArgs e)
        {
            string key = (e.OriginalSource as Button)?.Content as string;
            if (key == null)
                return;
            string value = replaceOnNextKey ? "" : currentVal;
            replaceOnNextKey = false;
            int point = value.IndexOf('.');
            if (key == "C")
                value = "";
            else if (key == ".")
            {
                if (point < 0)
                    value = (value == "" ? "0" : value) + ".";
            }
            else if (point < 0 ? value.Length < maxCharacters : value.Length - point < 2)
                value += key;
            currentVal = value;
        }
    }
}
