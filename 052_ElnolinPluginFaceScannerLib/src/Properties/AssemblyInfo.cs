using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FaceScanner.Tests")]
