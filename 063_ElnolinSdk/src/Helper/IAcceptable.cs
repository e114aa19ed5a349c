/*
 * Lets callers read IsChanged and call AcceptChange; each implementer defines both.
 */
namespace Elnolin.Sdk.Helper
{
    public interface IAcceptable
    {
        bool IsChanged { get; }
        void AcceptChange();
    }
}
