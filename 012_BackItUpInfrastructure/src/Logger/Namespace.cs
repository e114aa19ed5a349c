// BackItUp.Infrastructure.Logger: imported by Threads/OrderProcessingWorker.cs and
// OrderProcessingEventArgs.cs, which log through BackItUp.NLogger and use no type of it.
namespace BackItUp.Infrastructure.Logger
{
}
