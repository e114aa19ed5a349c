/*
 * Issues sequential ids from one static counter; the first id after ResetID is 1.
 */
namespace SelleVan.Editing.Serialization.Internal
{
    internal static class IDProvider
    {
        private static int ID = 0;

        internal static void ResetID()
        {
            ID = 0;
        }

        internal static int NewID()
        {
            return (++ID);
        }
    }
}
