/*
 * Navigation back and forward flags that both callers can set.
 */
namespace BackItUp.Infrastructure.Interface
{
    public interface INavigationExtension
    {
        bool CanGoBack { get; set; }

        bool CanGoForward { get; set; }
    }
}
