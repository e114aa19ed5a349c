/*
 * A general image-producing task fixed to the Denoiser type; the base constructor creates the
 * native task.
 */
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Task
{
    public class DenoiseTask : GeneralImageProducingTask
    {
        public DenoiseTask(string clientId, string token, string remoteFileUrl)
            : base(clientId, token, remoteFileUrl, ImageProducingType.Denoiser) { }
    }
}
