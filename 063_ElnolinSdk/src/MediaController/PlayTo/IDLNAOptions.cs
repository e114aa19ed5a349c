/*
 * Sets DLNA enablement and transcoding together in one call.
 */
namespace MediaController.PlayTo
{
    public interface IDLNAOptions
    {
        void UpdateSettings(bool isEnable, bool isTranscode);
    }
}
