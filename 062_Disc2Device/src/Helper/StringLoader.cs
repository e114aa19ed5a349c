using System.Windows;

namespace Disc2Device.Helper
{
  /// <summary>
  /// Reads the program's texts from the application resources; a key with no text shows the key.
  /// </summary>
  public static class StringLoader
  {
    public static string LoadString(string key)
    {
      var app = Application.Current;
      if (app != null)
      {
        var text = app.TryFindResource(key) as string;
        if (text != null)
        {
          return text;
        }
      }
      return key;
    }
  }
}
