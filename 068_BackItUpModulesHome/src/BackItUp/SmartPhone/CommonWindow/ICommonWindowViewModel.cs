/*
 * Declares the contracts that common window view models implement. A window reports which of four
 * display modes it shows and whether it may close, and each page kind exposes the state it needs.
 */
namespace BackItUp.SmartPhone.CommonWindow
{
    public enum DisplayMode
    {
        HtmlView = 0,
        WaitingView,
        ResultView,
        MessageBoxView,
    }

    public interface ICommonWindowViewModel
    {
        CommonWindow.DisplayMode DisplayMode { get; }

        bool CanClose();
    }

    public interface IHtmlPageViewModel
    {
        string SourceUrl { get; }
    }

    public interface IWaitingPageViewModel
    {
        double ProgressPercent { get; }
        string ProgessDescription { get; }
        System.Windows.Input.ICommand StopCommand { get; }
    }

    public interface IResultPageViewModel
    {
        bool IsSuccessful { get; }
    }
}
