using System;
using System.ComponentModel;

namespace SelleVan
{
    /// <summary>
    /// What a progress dialog shows: a value between a minimum and a maximum (or an indeterminate
    /// bar), and whether cancelling is offered.
    /// </summary>
    public class ProgressEventViewModel<T> : INotifyPropertyChanged where T : IComparable<T>
    {
        private T _value;
        private bool _isIndeterminate;
        private bool _isCancelEnabled = true;

        public ProgressEventViewModel(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
            _value = minimum;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Minimum { get; private set; }

        public T Maximum { get; private set; }

        /// <summary>
        /// Kept within Minimum..Maximum.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (value.CompareTo(Minimum) < 0)
                    value = Minimum;
                else if (value.CompareTo(Maximum) > 0)
                    value = Maximum;
                if (!value.Equals(_value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set
            {
                if (_isIndeterminate != value)
                {
                    _isIndeterminate = value;
                    OnPropertyChanged("IsIndeterminate");
                }
            }
        }

        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set
            {
                if (_isCancelEnabled != value)
                {
                    _isCancelEnabled = value;
                    OnPropertyChanged("IsCancelEnabled");
                }
            }
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
