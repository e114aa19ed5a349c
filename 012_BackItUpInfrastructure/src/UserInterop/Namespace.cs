// BackItUp.Infrastructure.UserInterop: imported by Extensions/JobExtension.cs, which uses no type of it.
namespace BackItUp.Infrastructure.UserInterop
{
}
