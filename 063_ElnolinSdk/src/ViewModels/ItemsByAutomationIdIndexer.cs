/*
 * Indexes sidebar items by automation ID, scanning the stored sequence per lookup.
 */
namespace Elnolin.Sdk.ViewModels
{
  using System.Collections.Generic;
  using System.Linq;

  public class ItemsByAutomationIdIndexer
  {
    private readonly IEnumerable<SidebarItem> collection;

    public ItemsByAutomationIdIndexer(
      IEnumerable<SidebarItem> collection)
    {
      this.collection = collection;
    }

    public SidebarItem this[string name]
    {
      get
      {
        // Throws InvalidOperationException if none match; duplicates resolve to the first.
        return this.collection.First(item => item.AutomationId == name);
      }
    }
  }
}
