/*
 * Picks the WPF data template for a backup target. A boxed JobTarget of Online gets CloudTemplate
 * and FixedDisk gets NASTemplate. Every other JobTarget value, and any item that is not a
 * JobTarget at all, gets LocalTargetTemplate.
 */
#region References
using BIUCore.Models;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace BackItUp.Modules.Backup.Template
{
    public class TargetTemplateSelector : DataTemplateSelector
    {
        #region Properties
        public DataTemplate LocalTargetTemplate { get; set; }
        public DataTemplate NASTemplate { get; set; }
        public DataTemplate CloudTemplate { get; set; }
        #endregion

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate t = LocalTargetTemplate;

            // An item that is not a boxed JobTarget gets the local template.
            if (!(item is JobTarget))
                return t;
            JobTarget type = (JobTarget)item;
            // The three template properties are assigned from outside, usually in XAML, so an
            // unassigned one makes this method return null for its case.
            switch (type)
            {
                case JobTarget.Online:
                    t = CloudTemplate;
                    break;
                case JobTarget.FixedDisk:
                    t = NASTemplate;
                    break;
                default:
                    t = LocalTargetTemplate;
                    break;
            }
            return t;
        }
    }
}
