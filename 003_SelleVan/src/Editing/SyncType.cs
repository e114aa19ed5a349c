namespace SelleVan.Editing
{
    /// <summary>
    /// What a timeline's engine XML is written for (Timeline.ToNeeXMLString).
    /// </summary>
    public enum SyncType
    {
        /// <summary>Packing a project with the files it uses.</summary>
        ForPackage,
    }
}
