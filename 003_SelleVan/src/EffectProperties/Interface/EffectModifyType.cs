/*
 * ChangeStateAction marks the start, deltas and completion of a change, and values below min or
 * above max; PropertyAction lists property commands.
 */
namespace SelleVan.EffectProperties.Interface
{
    public enum ChangeStateAction
    {
        Start,
        Delta,
        Completed,
        SmallerThanMin,
        LargerThanMax,
    }

    public enum PropertyAction
    {
        LinkItems,
        ExpandPropertyTree,
        ExpandSpecificNode,
        // 040's other property actions.
        SetProperty,
        ShowEffect,
        AcceptDoubleClick,
    }
}
