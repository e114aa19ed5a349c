namespace CalmeVan.Models
{
    /// <summary>
    /// A program that hands pictures over with a collection file, and takes edited ones back the
    /// same way: how to start it (path or URI, given "-icf" and the collection file), its name and
    /// version, where it wants the files put (null: the temporary folder) and whether the
    /// collection file may be deleted once read.
    /// </summary>
    public class CallingProgramInfo
    {
        public string LaunchPathOrUri { get; set; }

        public CallingProgramPlatform Platform { get; set; }

        public string Version { get; set; }

        public string ProgramName { get; set; }

        public string ContentFolder { get; set; }

        public bool AllowToDelete { get; set; }
    }
}
