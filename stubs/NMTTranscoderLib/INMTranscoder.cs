// Stand-in for the NMT transcoder COM library: a transcoder over a tree of items.
namespace NMTTranscoderLib
{
    public interface INMTranscoder
    {
        INMTranscoderItemConfigurator GetRootItemConfigurator();

        INMTranscoderItemConfigurator GetTranscoderSource();

        INMTranscoderOptions GetTranscoderOptions();

        INMTranscoderProgress GetTranscoderProgress();

        void StartTranscoder();

        void CancelTranscoder();

        void PauseTranscoder();

        void ResumeTranscoder();

        bool CanPauseTranscoder();

        /// <summary>
        /// The queue gets the transcoder's named events ("NMT.Event.Started..", "NMT.Event.Completed..") with the
        /// context, until the subscription is unsubscribed.
        /// </summary>
        NMCoFoundationLib.INMCFEventSubscription SubscribeForEvents(NMCoFoundationLib.INMCFEventQueue queue, NMCoFoundationLib.INMCFEventContext context);
    }
}
