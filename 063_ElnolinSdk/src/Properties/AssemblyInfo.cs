using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MediaHub.Sdk.Tests")]
