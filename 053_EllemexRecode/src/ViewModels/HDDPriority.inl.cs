/*
 * HDDPriorityOption has one member, Unknown, which is also its default.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum HDDPriorityOption
    {
        Unknown,
    }
}
