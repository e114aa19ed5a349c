/*
 * Sort keys for project items: created date, modified date or name, each with a display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum ProjectItemSortMode
    {
        [LocalizableDescription("IDS_CREATED_DATE")]
        Created,
        [LocalizableDescription("IDS_MODIFIED_DATE")]
        Modified,
        [LocalizableDescription("IDS_NAME")]
        Name,
    }
}
