// Namespaces that files of this part name in a using line and draw no type from: declared here so
// that the using lines resolve.
namespace Ellemex.FileScanner { }
namespace Ellemex.FileScannerLib.MovieDatabases.MovieDatabaseHelper { }
namespace Ellemex.Framework.ImageCache { }
namespace Ellemex.Framework.MediaLibrary.Auxiliary { }
namespace Ellemex.Framework.Library { }
namespace Ellemex.Framework.MediaLibrary.MediaHome { }
namespace Ellemex.Framework.MediaLibrary.Monikers { }
namespace Ellemex.Framework.SmmConfig { }
namespace Ellemex.Platform { }
namespace Ellemex.Workflow { }
namespace MediaHome { }
namespace Medialib { }
