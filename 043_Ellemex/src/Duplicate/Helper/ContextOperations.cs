/*
 * String constants naming the keep and remove context operations.
 */
namespace Ellemex.Duplicate.Helper
{
    public static class ContextOperations
    {
        public const string Keep = "Keep";
        public const string Remove = "Remove";
    }
}
