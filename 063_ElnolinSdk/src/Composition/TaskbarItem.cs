/*
 * Groups up to three priority-level descriptions of one taskbar entry with its category.
 */
namespace Elnolin.Sdk.Composition
{
    public class TaskbarItem : ITaskbarItem
    {
        public IPrio1TaskbarItemDescription Prio1 { get; set; }

        public ITaskbarItemDescription Prio2 { get; set; }

        public ITaskbarItemDescription Prio3 { get; set; }

        public Category Category { get; set; }
    }
}
