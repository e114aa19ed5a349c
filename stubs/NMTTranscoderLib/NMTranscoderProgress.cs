// Stand-in for the NMT transcoder COM library: the progress of a transcode, with one child per
// item that is written.
using System.Collections.Generic;

namespace NMTTranscoderLib
{
    internal class NMTranscoderProgress : INMTranscoderProgress, INMTranscoderOptions, INMTranscoderOptionErrorCode
    {
        internal const string ErrorCodeOption = "NMT.Option.ErrorCode";

        public NMTranscoderProgress()
        {
            Children = new List<NMTranscoderProgress>();
        }

        public volatile NMT_PROGRESS_JOBSTATE State;

        public double Progress { get; set; }

        public NMT_ErrorCode ErrorCode { get; set; }

        public List<NMTranscoderProgress> Children { get; private set; }

        public void Reset(int childCount)
        {
            Progress = 0;
            ErrorCode = NMT_ErrorCode.NMT_ERROR_NONE;
            Children.Clear();
            for (int i = 0; i < childCount; i++)
            {
                Children.Add(new NMTranscoderProgress());
            }
            State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
        }

        public double GetProgress()
        {
            return Progress;
        }

        public NMT_PROGRESS_JOBSTATE GetJobState()
        {
            return State;
        }

        public int GetChildProgressCount()
        {
            return Children.Count;
        }

        public INMTranscoderProgress GetChildProgress(int index)
        {
            return Children[index];
        }

        public INMTranscoderOptions GetProgressOptions()
        {
            return this;
        }

        public bool IsOptionSupported(string optionId)
        {
            return optionId == ErrorCodeOption;
        }

        public object GetOption(string optionId)
        {
            return IsOptionSupported(optionId) ? this : null;
        }

        public int GetOptionCount()
        {
            return 1;
        }

        public string GetOptionId(int index)
        {
            return ErrorCodeOption;
        }

        public NMT_ErrorCode GetErrorCode()
        {
            return ErrorCode;
        }
    }
}
