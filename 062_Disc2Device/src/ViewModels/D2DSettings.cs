/*
 * Keeps the settings in memory and reads or writes them as one XML file. Load leaves the defaults
 * in place when there is no file, and file or XML errors on either side are logged instead of
 * thrown.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Disc2Device.Helper;

namespace Disc2Device.ViewModels
{
  /// <summary>
  /// The program's saved settings (the main window's size and place), in Settings.xml under the
  /// user's application data folder.
  /// </summary>
  public class D2DSettings
  {
    public D2DSettings()
    {
      MainWindowSettings = new MainWindowSettings();
    }

    public MainWindowSettings MainWindowSettings { get; private set; }

    public static string FilePath
    {
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "Disc2Device", "Settings.xml"); }
    }

    public void Load()
    {
      try
      {
        // A file without a MainWindow element passes null, which leaves the window settings
        // unloaded.
        if (File.Exists(FilePath))
          MainWindowSettings.Load(XDocument.Load(FilePath).Root.Element("MainWindow"));
      }
      catch (XmlException ex)
      {
        SimpleLogger.Instance.WriteException(ex);
      }
      catch (IOException ex)
      {
        SimpleLogger.Instance.WriteException(ex);
      }
    }

    public void Save()
    {
      try
      {
        // Creates the folder first, since saving fails where it doesn't exist yet, as on a first
        // run.
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        new XmlDoc(new XElement("Disc2Device", MainWindowSettings.ToXElement())).Save(FilePath, true);
      }
      catch (IOException ex)
      {
        SimpleLogger.Instance.WriteException(ex);
      }
      catch (UnauthorizedAccessException ex)
      {
        SimpleLogger.Instance.WriteException(ex);
      }
    }
  }
}
