/*
 * Tells whether an exception is SQLite's disk-full error, and when it is, logs it and raises the
 * static DiskFull event with a null sender.
 */
using System;
using System.Data.SQLite;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Reports a database write that failed because the disk is full.
    /// </summary>
    public static class DiskFullHandler
    {
        public static event EventHandler DiskFull;

        public static bool HandleIfDiskFullException(Exception ex)
        {
            var sqliteException = ex as SQLiteException;
            if (sqliteException == null || sqliteException.ResultCode != SQLiteErrorCode.Full)
            {
                return false;
            }
            System.Diagnostics.Trace.TraceError("Media library database: disk full. {0}", ex.Message);
            // The local copy stops an unsubscribe on another thread, between the check and the
            // call, from causing a call on null.
            var handler = DiskFull;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
            return true;
        }
    }
}
