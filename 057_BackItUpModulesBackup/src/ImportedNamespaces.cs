// Namespaces that 057's files import and that hold no type 057 uses: BIUCore.AppCommon, .Extensions,
// .Services.Backup, .Utilities (Controls/WebDavSignInWindow.xaml.cs), BIUCore.Extension
// (BackupTypeSelectionViewModelEX.cs), BIUCore.Job (OnlineStorageSelectionViewModel.cs), BIUCore.BackupAndRestore,
// BIUCore.Cloud.Model (JobListViewModel.cs), Utilities.Configuration (Controls/BackupController.cs),
// Utilities.ExtendedClass (WebDavSignInWindow.xaml.cs; its range collection is 069's DeviceManage.Helper one),
// 012's BackItUp.Infrastructure.Composition, .ViewService (OnlineStorageSelectionViewModel.cs), .DialogService
// (Controls/TargetControls/LocalDiskTargetUserControl.cs), .EllemexAPIWrapper.OEM (WebDavSignInWindow.xaml.cs),
// the module's own .Models (Controls/BackupController.cs) and .ViewModel (BackupTypeSelectionViewEX.xaml.cs),
// OnlineService.Common (BackupSourcesViewModel.cs), BackItUp.OnlineService.Drive and BackItUp.OEM (WebDavSignInWindow.xaml.cs; its provider list is 012's ConfigurationManager), the advertising service's proxy AdvrCntrProxy and the
// ZennoRo folder tree of 043 (JobListViewModel.cs), none of whose members is called.
namespace BIUCore.AppCommon { }
namespace BIUCore.Extensions { }
namespace BIUCore.Extension { }
namespace BIUCore.Services.Backup { }
namespace BIUCore.Utilities { }
namespace BIUCore.Job { }
namespace BIUCore.BackupAndRestore { }
namespace BIUCore.Cloud.Model { }
namespace Utilities.Configuration { }
namespace Utilities.ExtendedClass { }
namespace BackItUp.Infrastructure.Composition { }
namespace BackItUp.Infrastructure.ViewService { }
namespace BackItUp.Infrastructure.DialogService { }
namespace BackItUp.Infrastructure.EllemexAPIWrapper.OEM { }
namespace BackItUp.Modules.Backup.Models { }
namespace BackItUp.Modules.Backup.ViewModel { }
namespace OnlineService.Common { }
namespace AdvrCntrProxy { }
namespace ZennoRo { }
namespace BackItUp.OnlineService.Drive { }
namespace BackItUp.OEM { }
