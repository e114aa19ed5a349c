// Stand-in for NEEPro.IVOSTracker of the maker's editing engine (COM interop): a video object segmentation tracker, with the points the user placed per frame.
namespace NEEPro
{
    public interface IVOSTracker
    {
        int GetID();

        void SetInfer(IVosInfer infer);

        void SetScoreThreshold(double score);

        void SetEnableTracking(int enable);

        void ActiveEditing(int active);

        void AddPoints(TLPoint2D point, int positive, uint framePos);

        void RemovePoints(uint framePos, int index);

        void ClearPoints(uint framePos);

        bool FindMask(uint framePos);

        void AddData(uint framePos);

        void RemoveData(uint framePos);

        void Finalize();
    }
}
