namespace UpgradeInfo.Resources
{
    /// <summary>
    /// The window's string table, read through the string loader; the texts themselves are
    /// absent, so a key with no text shows the key.
    /// </summary>
    internal static class Strings
    {
        internal static string IDS_MH2KWIKAD_INTRO_TEXT
        {
            get { return StringLoader.LoadString("IDS_MH2KWIKAD_INTRO_TEXT"); }
        }

        internal static string IDS_MH2KWIKAD_QUESTION1
        {
            get { return StringLoader.LoadString("IDS_MH2KWIKAD_QUESTION1"); }
        }

        internal static string IDS_MH2KWIKAD_ANSWER2_ITEM3
        {
            get { return StringLoader.LoadString("IDS_MH2KWIKAD_ANSWER2_ITEM3"); }
        }

        internal static string IDS_MH2KWIKAD_STREAMING
        {
            get { return StringLoader.LoadString("IDS_MH2KWIKAD_STREAMING"); }
        }
    }
}
