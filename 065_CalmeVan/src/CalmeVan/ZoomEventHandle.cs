namespace CalmeVan
{
    /// <summary>
    /// Raised by an ImageViewer when its zoom or position changes, so the compare view can follow it.
    /// </summary>
    public delegate void ZoomEventHandle(int self, double left, double top, double width, double height, bool isMove, bool isToogleMode);
}
