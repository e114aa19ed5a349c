/*
 * Entity Framework context that opens the database through a named connection-string entry and
 * exposes one set per table. Any attempt to build the model from code fails with an exception.
 */
#pragma warning disable 1591

namespace Ellemex.Framework.MediaLibrary
{
	using System.Data.Entity;
	using System.Data.Entity.Core.Objects;
	using System.Data.Entity.Infrastructure;
	using Ellemex.Framework.MediaLibrary.Helper;


    public partial class Entities : DbContext
    {
        public Entities()
            : base("name=Entities")
        {
        }

        /// <summary>
        /// The "name=" prefix means connectionName must be the name of a configured
        /// connection-string entry, not a raw connection string.
        /// </summary>
        public Entities(string connectionName)
            : base("name=" + connectionName)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Code-first model building is refused here.
            throw new UnintentionallyCodeException();
        }
        public DbSet<File> File { get; set; }
        public DbSet<Tag> Tag { get; set; }
        public DbSet<SystemInfo> SystemInfo { get; set; }
        public DbSet<SmartTag> SmartTag { get; set; }
        public DbSet<FileFilter> FileFilter { get; set; }
        public DbSet<FileTag2> FileTag2 { get; set; }
    }
}
#pragma warning restore 1591
