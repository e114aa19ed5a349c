namespace Elnolin.Sdk.Helper
{
#region Members
    /// <summary>
    /// Placement of image and text.  
    /// </summary>
    public enum ContentPlacement
    {
        /// <summary>
        /// Text overlaps with the image
        /// </summary>
        TextOverImage = 0,
        /// <summary>
        /// Image left, text right.
        /// </summary>
        ImageLeftTextRight = 1,
        /// <summary>
        /// Text left, image right.
        /// </summary>
        TextLeftImageRight = 2,
        /// <summary>
        /// Image below the text (the account pages' next button).
        /// </summary>
        ImageButtom = 3
    }
#endregion
}
