using System.ComponentModel.Composition;
using BackItUp.Modules.Backup.Controls;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// MEF exports the module; Prism starts it after HomeModule. Its views are exported and added to MainRegion by
    /// 012's ViewController under their names when a step asks for them, so none is registered here; the module
    /// hooks the backup controller to the job manager's questions (disc, space, target).
    /// </summary>
    [ModuleExport(typeof(BackupModule), DependsOnModuleNames = new[] { "HomeModule" }, InitializationMode = InitializationMode.WhenAvailable)]
    public class BackupModule : IModule
    {
        public void Initialize()
        {
            BackupController.Instance.Init();
        }
    }
}
