/*
 * Job kinds: disc ripping, BD disc ripping, and video and audio file transcoding.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum RecodeJobType
    {
        DiscRippingJob,
        VideoFileTranscodingJob,
        BDDiscRippingJob,
        AudioFileTranscodingJob
    }
}
