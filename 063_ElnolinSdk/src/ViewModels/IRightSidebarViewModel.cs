/*
 * Sets the right sidebar's panel width and opens a given tab.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IRightSidebarViewModel
    {
        void SetPanelWidth(int width);

        void OpenSelectedTab(TabType tab);
    }
}
