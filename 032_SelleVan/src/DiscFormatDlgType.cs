/*
 * Lists the situations in which the disc format dialog is opened, as fixed integers.
 */
namespace SelleVan
{
    public enum DiscFormatDlgType
    {
        NewProject = 0,
        SwitchDiscFormat = 1,
        BurnDisc = 2
    }
}
