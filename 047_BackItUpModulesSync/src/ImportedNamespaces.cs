// Namespaces that 047's files import and that hold no type 047 uses: BIUCore.DataAccess,
// BIUCore.Enum (Model/SyncJobListItemViewModel.cs, SyncViewModel.cs), BIUCore.Task (SyncViewModel.cs),
// and 012's BackItUp.Infrastructure.UIController.Enum, .UIController.Model (SyncViewModel.cs) and
// .ViewFactory.FormFactory (Model/SyncJobListItemViewModel.cs, SyncViewModel.cs).
namespace BIUCore.DataAccess { }
namespace BIUCore.Enum { }
namespace BIUCore.Task { }
namespace BackItUp.Infrastructure.UIController.Enum { }
namespace BackItUp.Infrastructure.UIController.Model { }
namespace BackItUp.Infrastructure.ViewFactory.FormFactory { }
