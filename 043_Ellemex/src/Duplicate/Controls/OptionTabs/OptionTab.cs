/*
 * Contracts for option tabs, and a base TabItem that can host extra extension elements.
 * GetOptionInterfaces gathers the tab's own DataContext and the DataContexts of its extensions as
 * IOptionsDialog instances, so a caller can apply every contribution of one tab together.
 * OnApplyTemplate places the extension elements into a panel named ExtensionsHost found in the
 * tab.
 */
using Ellemex.Duplicate.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
    public interface IOptionsDialog
    {
        bool CanApply();
        void Apply();
        void Revert();
    }

    public interface IOptionsTab
    {
        event System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> TabPropertyChanged;
        void OnDeactivated();
    }

    public interface IOptionsTab2
    {
        event System.EventHandler<System.EventArgs> CloseDialog;
    }

    public enum KeepDuplicateType
    {
        [LocalizableDescription("IDS_OPTION_DETECTION_EARLIEST_2")]
        Earliest = 0,
        [LocalizableDescription("IDS_OPTION_DETECTION_LATEST_2")]
        Latest = 1,
    }

    public abstract class OptionTab : TabItem
    {
        private IEnumerable<FrameworkElement> Extensions;
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var host = this.FindName("ExtensionsHost") as Panel;
            if (host != null)
            {
                // Clearing first keeps extensions from being added twice when the template is
                // applied again.
                host.Children.Clear();

                if (Extensions != null)
                {
                    foreach (var extension in Extensions)
                    {
                        host.Children.Add(extension);
                    }
                }
            }
        }

        public IEnumerable<IOptionsDialog> GetOptionInterfaces()
        {
            var self = GetOptionInterface();
            if (self != null)
            {
                yield return self;
            }

            if (Extensions != null)
            {
                // The sequence is lazy. The tab's own dialog comes first, then each extension
                // whose DataContext implements IOptionsDialog; extensions with a null or different
                // DataContext are skipped.
                IEnumerable<IOptionsDialog> options = Extensions.Select(i => i.DataContext).OfType<IOptionsDialog>();
                foreach (var option in options)
                {
                    yield return option;
                }
            }
        }

        public virtual IOptionsDialog GetOptionInterface()
        {
            // Returns null when the DataContext does not implement IOptionsDialog;
            // GetOptionInterfaces then yields only the extensions.
            return DataContext as IOptionsDialog;
        }

        public virtual bool IsDefaultSelected
        {
            get { return false; }
        }

        public string OptionTabId { set; get; }
        

        public virtual bool IsLimited
        {
            get
            {
                return true;
            }
        }
    }
}
