using Ellemex.Framework.Toolkit;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Ellemex.Framework.Wpf.UI
{
  class ApplicationSpecificsChecker
  {
    /// <summary>
    /// Every key here is required; the mapped type is the least specific type the resource may
    /// have.
    /// </summary>
    private static Dictionary<string, Type> expectedEntries = new Dictionary<string, Type>() {
        // should not be optional
        { "Ellemex.Global.AboutBoxBackground", typeof(ImageSource) },
        { "Ellemex.Global.ApplicationLogoGeometry", typeof(Geometry) },
        { "Ellemex.Global.ApplicationBrandingBrush", typeof(Brush) },
      };

    /// <summary>
    /// Checks that the necessary resources are present in the Application's resources,
    /// and makes sure they have the right type & are in frozen state.
    /// This object must be instantiated on UI thread.
    /// </summary>
    public ApplicationSpecificsChecker ()
    {
      System.Windows.Application application = Application.Current;

      foreach (var entry in expectedEntries) {
        object resource = application.TryFindResource(entry.Key);
        if (resource == null) {
          throw new FrameworkException ("Expect the entry `" + entry.Key + "' in the global resource dictionary");
        }

        // Subtypes are accepted, so any ImageSource or Brush subclass passes.
        if (!entry.Value.IsAssignableFrom (resource.GetType())) {
          throw new FrameworkException (
            String.Format (CultureInfo.InvariantCulture,
              "The global resource entry `{0}' is expected to have type `{1}', but has the incompatible type `{2}'", entry.Key, entry.Value, resource.GetType()));
        }

        var freezableResource = resource as Freezable;
        // Unfrozen Freezables are rejected because they are bound to the UI thread and could be
        // changed through the shared resource.
        if (freezableResource != null && !freezableResource.IsFrozen) {
          throw new FrameworkException ("The global resource `" + entry.Key + "' is a Freezable and must be frozen");
        }
      }
    }
  }

}
