namespace Ellemex.Recode.Helper
{
    public enum ImportSettingsOptionType
    {
         /// <summary>
         /// Ask is 0, so the user is prompted unless another choice is stored.
         /// </summary>
         Ask,
         Import,
         NotImport
    }
}
