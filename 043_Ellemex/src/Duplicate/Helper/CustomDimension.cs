/*
 * Enum with None at zero and ProductType at one.
 */
namespace Ellemex.Duplicate.Helper
{
    public enum CustomDimension
    {
        None, // = 0
        ProductType, // = 1
    }
}
