using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Tells the listeners that a library database could not be opened and is being reset.
    /// </summary>
    public static class DatabaseErrorEvents
    {
        public static event EventHandler DatabaseResetOnError;

        public static void ReportDatabaseResetOnError(LibraryAdapter adapter)
        {
            var handler = DatabaseResetOnError;
            if (handler != null)
            {
                handler(adapter, EventArgs.Empty);
            }
        }
    }
}
