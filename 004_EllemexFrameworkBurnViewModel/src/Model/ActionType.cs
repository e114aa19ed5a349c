/*
 * Enumerates the three actions this burn model distinguishes: burning, erasing and ejecting.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum ActionType
    {
        Burn,
        Erase,
        Eject
    }
}
