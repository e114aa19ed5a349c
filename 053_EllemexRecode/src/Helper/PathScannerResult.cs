namespace Ellemex.Recode.Helper
{
    internal enum PathScannerResult
    {
        Ok,
        /// <summary>
        /// Returned when a UDF path cannot be read during the scan.
        /// </summary>
        XPUdfAccessFailure
    }
}
