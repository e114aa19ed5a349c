/*
 * Exposes read-only indexed access to items of type T by integer position.
 */
namespace DorleRex.DTTextEdit
{
    public interface IRandomEnumrator<T>
    {
        T this[int index] { get;  }
    }
}
