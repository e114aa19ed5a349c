/*
 * Defines toolbar button identifiers and a contract for reporting each button's default visibility
 * and enabled state and for reacting to a click.
 */
namespace SelleVan
{
    public enum ToolBarButtonId
    {
        Undo,
        Redo,
        Back,
        Next,
        Save,
        SaveAs,
        Burn,
        Write,
        Abort,
        Export,
        StartExport,
        DiscFormat,
        MultiExport
    }

    public interface IToolBarHelper
    {
        void GetButtonDefaultStatus(ToolBarButtonId buttonId, out bool isShow, out bool isEnable);

        void DoButtonClick(ToolBarButtonId buttonId);
    }
}
