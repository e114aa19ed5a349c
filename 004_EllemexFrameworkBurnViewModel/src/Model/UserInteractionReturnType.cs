/*
 * Enumerates answers to a user prompt; NotHandled, value zero, is the default.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum UserInteractionReturnType
    {
        NotHandled,
        Ok,
        Retry,
        Cancel
    }
}
