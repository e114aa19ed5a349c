/*
 * Defines bracketed marker tokens as constants, each value a literal inside square brackets.
 */
namespace CalmeVan.Resources
{
     public static class Placeholder
     {
        public const string CalmeVanName = "[APPLICATION_NAME]";
        public const string Ellemex = "[ELLEMEX]";
        public const string EllemexMediaHomeName = "[MEDIAHOME_NAME]";
        public const string EllemexStart = "[ELLEMEX_START]";
     }
}
