namespace Ellemex.Duplicate.Resources
{
    /// <summary>
    /// Represents the placeholders, which should be used instead of hardcoded strings in the stringtable, resource file, or source code
    /// </summary>
    public static class Placeholder
    {        
        /// <summary>
        /// Tokens in square brackets. Resource text contains these tokens, and they are replaced by
        /// real names at runtime. The literal token must match the resource text exactly, including
        /// the brackets and the case.
        /// </summary>
        public const string ApplicationName = "[APPLICATION_NAME]";
        public const string GenerationName = "[GENERATION_NAME]";
        public const string ApplicationNameShort = "[APPLICATION_NAME_SHORT]";
        public const string EllemexMeidaHomeName = "[ELLEMEX_MEDIAHOME_NAME]";
        public const string WindowsExplorer = "[WINDOWS_EXPLORER_NAME]";
        public const string OneDrive = "[ONE_DRIVE]";
        public const string EllemexStart = "[ELLEMEX_START]";
        public const string EllemexCompany = "[ELLEMEX]";
    }
}
