// BackItUp.Infrastructure.Core: imported by Extensions/JobExtension.cs, which uses no type of it.
namespace BackItUp.Infrastructure.Core
{
}
