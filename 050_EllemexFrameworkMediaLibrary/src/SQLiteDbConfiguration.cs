using System;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Registers the SQLite provider that the entity model names ("System.Data.SQLite.EF6") with
    /// Entity Framework, so that no application configuration file has to name it.
    /// </summary>
    internal class SQLiteDbConfiguration : DbConfiguration
    {
        private static readonly object sync = new object();
        private static bool isApplied;

        public SQLiteDbConfiguration()
        {
            var services = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", services);
            SetProviderServices("System.Data.SQLite.EF6", services);
        }

        /// <summary>
        /// Sets this configuration once, before the first context is made; where the application
        /// has already set its own (from its configuration file), that one stays.
        /// </summary>
        public static void Apply()
        {
            lock (sync)
            {
                if (isApplied)
                {
                    return;
                }
                isApplied = true;
                try
                {
                    SetConfiguration(new SQLiteDbConfiguration());
                }
                catch (InvalidOperationException)
                {
                    // Entity Framework is already configured by the application.
                }
            }
        }
    }
}
