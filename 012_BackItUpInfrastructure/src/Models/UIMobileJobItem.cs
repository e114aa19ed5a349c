/*
 * Job list item for mobile jobs that differs from the base item only by its mobile icon.
 */
using BIUCore.Models;

namespace BackItUp.Infrastructure.Models
{
    public class UIMobileJobItem : UIJobItem
    {
        public UIMobileJobItem(Job job) : base(job)
        {
            Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_MOBILE");
        }
    }
}
