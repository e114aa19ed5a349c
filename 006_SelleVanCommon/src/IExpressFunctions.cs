namespace SelleVan.Common
{
    /// <summary>
    /// The functions of the native express UI (ExpressUI.dll), which its host hands in through
    /// AMCMethods.ExpressFunc.
    /// </summary>
    public interface IExpressFunctions
    {
        bool CheckDocTypePermission(int docType, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5);
    }
}
