using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// How an object stands in the metadata store.
    /// </summary>
    public class DatabaseInfo : IDatabaseInfo
    {
        public bool IsDeleted { get; set; }
    }
}
