/*
 * Top-level AI tag categories; each of the thirteen members carries a LocalizableDescription key
 * formed from IDS_AITAG_PARENT_ and its name in upper case, so for example Transportation uses
 * IDS_AITAG_PARENT_TRANSPORTATION. Values are implicit, from 0 for People to 12 for Show, so
 * reordering the members changes any number that has been stored.
 */
using Elnolin.Sdk.Helper;
namespace Elnolin.ViewModels
{
    public enum ParentAITag
    {
        [LocalizableDescription("IDS_AITAG_PARENT_PEOPLE")]
        People,
        [LocalizableDescription("IDS_AITAG_PARENT_PARTY")]
        Party,
        [LocalizableDescription("IDS_AITAG_PARENT_LANDSCAPE")]
        Landscape,
        [LocalizableDescription("IDS_AITAG_PARENT_PLANT")]
        Plant,
        [LocalizableDescription("IDS_AITAG_PARENT_SPORT")]
        Sport,
        [LocalizableDescription("IDS_AITAG_PARENT_ANIMAL")]
        Animal,
        [LocalizableDescription("IDS_AITAG_PARENT_FRUIT")]
        Fruit,
        [LocalizableDescription("IDS_AITAG_PARENT_FOOD")]
        Food,
        [LocalizableDescription("IDS_AITAG_PARENT_DOCUMENT")]
        Document,
        [LocalizableDescription("IDS_AITAG_PARENT_TRANSPORTATION")]
        Transportation,
        [LocalizableDescription("IDS_AITAG_PARENT_ARCHITECTURE")]
        Architecture,
        [LocalizableDescription("IDS_AITAG_PARENT_FURNITURE")]
        Furniture,
        [LocalizableDescription("IDS_AITAG_PARENT_SHOW")]
        Show,
    }
}
