/*
 * Pairs a taskbar item's Prio1, Prio2 and Prio3 descriptions with an IsUsed flag that
 * CompositionTaskbar2 sets once the item is placed.
 */
namespace Elnolin.Sdk.Controls
{
    using Elnolin.Sdk.Composition;

    public class UsableTaskbarItem : ITaskbarItemBase
    {
        public bool IsUsed { get; set; }
        public IPrio1TaskbarItemDescription Prio1 { get; set; }
        public ITaskbarItemDescription Prio2 { get; set; }
        public ITaskbarItemDescription Prio3 { get; set; }
    }
}
