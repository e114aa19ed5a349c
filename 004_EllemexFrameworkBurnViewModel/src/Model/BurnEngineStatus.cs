/*
 * Enumerates burn engine states, from uninitialized through drive problems to success.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum BurnEngineStatus
    {
        NotInitialized,
        NoDriveFound,
        NoDriveAccessible,
        Success
    }
}
