/*
 * Wraps an audio input device as a selectable menu entry, pairing a command built from two
 * assignable callbacks with an IsSelected flag that notifies bindings.
 */
using CaptureScreenLib;
using DorleRex.Helper;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace DorleRex.ViewModels
{
    public class InputAudioMenuItem : AudioDevice, INotifyPropertyChanged
    {
        public Helper.Func<object, bool> CanExecuteCallback { get; set; }
        public Action<object> ExecuteCallback { get; set; }

        public InputAudioMenuItem(string deviceName, string friendlyName, string containerid) : base(deviceName, friendlyName, containerid)
        {
        }

        public ICommand ItemCommand
        {
            get
            {
                // A new GenericCommand is built on every read and captures the callbacks as they
                // are at that moment; a command read before the callbacks are assigned keeps the
                // earlier, possibly null, values.
                return new GenericCommand()
                {
                    CanExecuteCallback = CanExecuteCallback,
                    ExecuteCallback = ExecuteCallback
                };
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Notifies only on a real change.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
