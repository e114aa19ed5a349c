/*
 * Plain data holder pairing a display name with a category string.
 */
namespace Elnolin.Sdk.Composition
{
  public class Item
  {
    public string Name { get; set; }

    public string Category { get; set; }
  }
}
