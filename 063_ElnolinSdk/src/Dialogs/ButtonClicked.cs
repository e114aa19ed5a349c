namespace Elnolin.Sdk.Dialogs
{
    public enum ButtonClicked
    {
        /// <summary>
        /// 0 means no button was clicked. It is also the enum's default value.
        /// </summary>
        None = 0,

        // ReSharper disable InconsistentNaming
        Right = 1,

        // ReSharper disable InconsistentNaming
        Left = 2
    }
}
