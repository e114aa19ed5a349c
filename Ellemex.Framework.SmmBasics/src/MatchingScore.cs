namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Scores of <see cref="VolumeDescriptor.CompareTo"/>: Zero means another volume.
    /// </summary>
    public static class MatchingScore
    {
        public const int Zero = 0;
    }
}
