// Stand-in for NAE._AEObjectClass of the maker's authoring engine (COM interop): the class of an authoring object.
namespace NAE
{
    public enum _AEObjectClass
    {
        AE_OBJC_TITLE,
        AE_OBJC_MENU,
        AE_OBJC_TEXT_ELEMENT,
        AE_OBJC_BUTTON,
        AE_OBJC_TRANSITION,
        AE_OBJC_INTRO_VIDEO,
    }
}
