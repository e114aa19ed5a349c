namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Predefined Button press event handler.
    /// </summary>
    /// <param name="sender">The object that raises the event.</param>
    /// <param name="e">An object containing event data.</param>
    public delegate void PredefinedButtonClickEventHandler(object sender, PredefinedButtonClickEventArgs e);
}
