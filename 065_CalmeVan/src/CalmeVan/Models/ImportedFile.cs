namespace CalmeVan.Models
{
    /// <summary>
    /// One file of a collection file: its path and whether the receiver may delete it.
    /// </summary>
    public class ImportedFile
    {
        public string FilePath { get; set; }

        public bool AllowToDelete { get; set; }
    }
}
