namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What a face query of FacesBrowsingViewModelBase asked for. Two queries with equal parameters
    /// give the same items, so an equal one is not run again.
    /// </summary>
    internal sealed class QueryParameters
    {
        public bool IsActiveQuery { get; set; }

        public FaceItemGroupingMode GroupingMode { get; set; }

        public bool HideOfflineFiles { get; set; }

        public long GroupKey { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as QueryParameters;
            return other != null && other.IsActiveQuery == IsActiveQuery && other.GroupingMode == GroupingMode
                && other.HideOfflineFiles == HideOfflineFiles && other.GroupKey == GroupKey;
        }

        public override int GetHashCode()
        {
            return ((int)GroupingMode * 397) ^ GroupKey.GetHashCode() ^ (HideOfflineFiles ? 2 : 0) ^ (IsActiveQuery ? 1 : 0);
        }
    }
}
