namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// Frame durations (long) of the frame rates used by the Core Loop API 
    /// </summary>
    public enum FrameDuration
    {
        /// <summary>
        /// Values are frame times in 100 ns units, so 25 fps gives 10,000,000 / 25 = 400000.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// 23.976 fps is 24000/1001, which gives 10,000,000 × 1001 / 24000 ≈ 417083.
        /// </summary>
        Fps23Point976 = 417083,
        Fps24 = 416667,
        Fps25 = 400000,
        Fps50 = 200000,
        /// <summary>
        /// 29.97 fps is 30000/1001, which gives ≈ 333667.
        /// </summary>
        Fps29DPoint97 = 333667,
        Fps59DPoint94 = 166833
    }
}
