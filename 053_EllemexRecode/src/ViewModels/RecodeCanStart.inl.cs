/*
 * Three-way start check result: Yes (0, the default), No or Cancel.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum RecodeCanStart
    { 
        Yes,
        No,
        Cancel
    }
}
