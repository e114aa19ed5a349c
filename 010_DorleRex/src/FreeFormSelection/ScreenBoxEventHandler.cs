namespace DorleRex.FreeFormSelection
{
    /// <summary>
    /// the event for restart screen box.
    /// </summary>
    public delegate void ScreenBoxEventHander(object sender, params object[] args);
}
