using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ellemex.Framework.GlobalMetadataStore.Tests")]
