using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    /// <summary>
    /// Tells the metadata provider, as a scheduled task, that the licence has changed.
    /// </summary>
    public class LicenseHasChangedTask : Task
    {
        private readonly IGlobalMetadataProvider provider;

        public LicenseHasChangedTask(TaskPriority priority, IGlobalMetadataProvider provider)
            : base(priority)
        {
            this.provider = provider;
        }

        protected override bool ProcessChunk()
        {
            provider.LicenseHasChanged();
            return false;
        }
    }
}
