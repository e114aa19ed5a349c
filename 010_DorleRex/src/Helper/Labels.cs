/*
 * Label string constants; only General is defined.
 */
namespace DorleRex.Helper
{
    public static class Labels
    {
        public const string General = "General";
    }
}
