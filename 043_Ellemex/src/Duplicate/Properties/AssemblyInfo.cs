using System.Runtime.CompilerServices;

// The tests set the scan settings (Properties.Settings is internal).
[assembly: InternalsVisibleTo("Duplicate.Tests")]
