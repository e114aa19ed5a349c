/*
 * Bracketed token strings such as "[SEMICOLON]". Any text matched against them must use exactly
 * this spelling, brackets included.
 */
namespace BraveRex.Resources
{
    public static class Placeholder
    {
        public const string BraveRexsName = "[APPLICATION_NAME]";
        public const string Ellemex = "[ELLEMEX]";
        public const string AIPhotoTagger = "[AI_PHOTO_TAGGER]";
        public const string EllemexAI = "[ELLEMEX_AI]";
        public const string EllemexMediaHomeName = "[MEDIAHOME_NAME]";
        public const string EllemexStart = "[ELLEMEX_START]";
        public const string Semicolon = "[SEMICOLON]";
    }
}
