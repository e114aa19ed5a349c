namespace Ellemex.Recode.Helper
{
    public enum ImportSettingsOptionType
    {
         /// <summary>
         /// Ask is 0, so the user is prompted unless another choice is stored.
         /// </summary>
         Ask,
         Import,
         NotImport,
         // Other names the callers use: the bounds of the valid range (lowest and highest member)
         // and the prompt.
         Never = Ask,
         Always = NotImport,
         AskEveryTime = Ask,
         AskBeforeImport = Ask
    }
}
