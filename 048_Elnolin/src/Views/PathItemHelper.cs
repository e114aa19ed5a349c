/*
 * Single shared holder for the path buttons that DirectoryPathStackPanel publishes, raising
 * PropertyChanged for PathItems so bound views can refresh.
 */
namespace Elnolin.Views
{
    using Elnolin.ViewModels;

    using System.Collections.Generic;
    using System.ComponentModel;
    using Elnolin.Sdk.Model;

    public class PathItemHelper : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;
        private void ReportPropertyChanged(params string[] properties)
        {
            var handler = this.PropertyChanged;
            // A null names array is ignored rather than rejected.
            if (handler != null && properties != null)
            {
                foreach (var prop in properties)
                {
                    handler.Invoke(this, new PropertyChangedEventArgs(prop));
                }
            }
        }

        #endregion INotifyPropertyChanged Member

        // Singeton related
        private static readonly PathItemHelper instance = new PathItemHelper();

        private IEnumerable<SelectablePathButton> pathItems = null;

        /// <summary>
        /// The empty static constructor keeps the type from being marked beforefieldinit, so
        /// instance is created on the type's first use.
        /// </summary>
        static PathItemHelper()
        {
        }

        private PathItemHelper()
        {
        }

        public static PathItemHelper Instance
        {
            get
            {
                return instance;
            }
        }

        public IEnumerable<SelectablePathButton> PathItems
        {
            get
            {
                return this.pathItems;
            }
            set
            {
                // Compares references only: a new list with the same items still notifies, while
                // assigning the same list again does not.
                if (this.pathItems != value)
                {
                    this.pathItems = value;
                    this.ReportPropertyChanged("PathItems");
                }
            }
        }
    }
}
