/*
 * Path scan result: Ok (0, the default) or XPUdfAccessFailure.
 */
namespace Ellemex.Recode.Helper
{
    public enum PathScannerResult
    {
        Ok,
        XPUdfAccessFailure
    }
}
