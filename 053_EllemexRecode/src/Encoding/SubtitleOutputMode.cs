namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// How a subtitle stream is written out: the numbers of the output-mode list (0 automatic,
    /// 1 extracted to a file beside the output, 2 extracted and also multiplexed).
    /// </summary>
    public static class SubtitleOutputMode
    {
        public const int Auto = 0;
        public const int ExtractToExternalFile = 1;
        public const int ExtractToExternalFileAndMultiplex = 2;
    }
}
