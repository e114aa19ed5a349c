namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Captions of the program's message boxes.
    /// </summary>
    public static class RecodeMessageBoxCaption
    {
        /// <summary>
        /// The program's name, the caption the other message boxes pass as text.
        /// </summary>
        public const string Main = "Ellemex Recode";
    }
}
