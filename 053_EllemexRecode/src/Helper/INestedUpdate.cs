/*
 * Exposes a settable update reference counter, and the interface itself never changes it.
 */
namespace Ellemex.Recode.Helper
{
    public interface INestedUpdate
    {
        int UpdateReferenceCounter { get; set; }
    }
}
