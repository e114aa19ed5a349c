namespace SelleVan.Common
{
    /// <summary>
    /// The timeline's edit tools (040's ToolGroupBox.SelectedTool).
    /// </summary>
    public enum ToolButtonValue
    {
        Standard,
        Selctor,
        CURSOR,
        BtnSelectSecond,
        RectangularMarquee,
        MultiLineEdit,
        Cutter,
        Cutting,
        Blade,
        Slip,
        Roll,
        VOS,
        MotionClipVOS,

        // The same tool under its plain spelling.
        Selector = Selctor,
    }
}
