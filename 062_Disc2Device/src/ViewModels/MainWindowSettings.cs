/*
 * Holds the main window's width, height, left and top, and turns them to and from one MainWindow
 * element with each value in an attribute written in invariant culture.
 */
using System.Globalization;
using System.Xml.Linq;

namespace Disc2Device.ViewModels
{
  /// <summary>
  /// Size and place of the main window; IsLoaded tells whether they were read from a saved file.
  /// </summary>
  public class MainWindowSettings
  {
    public bool IsLoaded { get; private set; }
    public double MainWindowWidth { get; set; }
    public double MainWindowHeight { get; set; }
    public double MainWindowLeft { get; set; }
    public double MainWindowTop { get; set; }

    /// <summary>
    /// A null element keeps IsLoaded false and the values at 0, which tells callers there is no
    /// saved placement.
    /// </summary>
    internal void Load(XElement element)
    {
      if (element == null)
        return;
      MainWindowWidth = Read(element, "Width");
      MainWindowHeight = Read(element, "Height");
      MainWindowLeft = Read(element, "Left");
      MainWindowTop = Read(element, "Top");
      IsLoaded = true;
    }

    internal XElement ToXElement()
    {
      return new XElement("MainWindow",
          new XAttribute("Width", MainWindowWidth.ToString(CultureInfo.InvariantCulture)),
          new XAttribute("Height", MainWindowHeight.ToString(CultureInfo.InvariantCulture)),
          new XAttribute("Left", MainWindowLeft.ToString(CultureInfo.InvariantCulture)),
          new XAttribute("Top", MainWindowTop.ToString(CultureInfo.InvariantCulture)));
    }

    private static double Read(XElement element, string name)
    {
      double value;
      var attribute = element.Attribute(name);
      // A missing attribute, or one that isn't a number, reads as 0; invariant culture makes
      // "1024.5" round-trip whatever the user's locale.
      return attribute != null && double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
    }
  }
}
