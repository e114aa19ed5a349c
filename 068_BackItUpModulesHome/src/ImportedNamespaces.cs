// Namespaces that 068's files import and that hold no type 068 is so far seen to use (provisional
// until 068 compiles whole): BackItUp.Theme.Common.ResManager (CommonWindow.cs, DataMigrationView.xaml.cs),
// Infrastructure.SystemService, Infrastructure.FileOperation, BackItUp.Infrastructure.Common,
// .IPCMessage, .FileOperation (Cloud/AccountUpgradeViewModel.cs), BIUCore.Utility
// (Converter/PathsDisplayNameConverter.cs), and the advertising service's proxy AdvrCntrProxy
// (Cloud/SignInViewModel.cs, SmartPhone/Classes.cs), none of whose members is called.
namespace BackItUp.Theme.Common.ResManager { }
namespace Infrastructure.SystemService { }
namespace Infrastructure.FileOperation { }
namespace BackItUp.Infrastructure.Common { }
namespace BackItUp.Infrastructure.IPCMessage { }
namespace BackItUp.Infrastructure.FileOperation { }
namespace BIUCore.Utility { }
namespace AdvrCntrProxy { }
