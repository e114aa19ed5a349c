/*
 * Defines a generic read-only indexer contract that returns a T for an integer position.
 */
namespace DTTextEdit
{
    public interface IRandomEnumrator<T>
    {
        T this[int index]
        {
            get;
        }
    }
}
