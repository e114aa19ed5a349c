/*
 * Each placeholder is a bracketed token held as a const. Its text is copied into referencing code
 * at compile time.
 */
namespace DorleRex.Resources
{
    // Static class containing all available placeholders
    public static class Placeholder
    {
        public const string DorleRexName = @"[APPLICATION_NAME]";
        public const string Ellemex = @"[ELLEMEX]";
        public const string EllemexStart = @"[ELLEMEX_START]";
        public const string EllemexAG = @"[ELLEMEX_AG]";
        public const string Ellemex1001TVS = @"[1001_TVS]";
    }
}
