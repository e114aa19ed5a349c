/*
 * Combines two styles into a new one that inherits from the first and copies in the second's
 * resources, setters and triggers.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
  internal static class StyleMergeBackend
  {
    public static Style MergeStyles(Style baseStyle, Style mergedStyle)
    {
      if(mergedStyle == null)
        return baseStyle;

      if(baseStyle == null)
        return mergedStyle;

      // Recursively merge styles
      var result = new Style(baseStyle.TargetType, baseStyle);

      // The result keeps baseStyle's TargetType; mergedStyle's TargetType is not used.
      MergeTo(result, mergedStyle);
      return result;
    }

    /// <summary>
    /// Walks the BasedOn chain first, so ancestors are copied before descendants and later resource
    /// keys overwrite earlier ones.
    /// </summary>
    private static void MergeTo(Style target, Style addition)
    {
      if(addition.BasedOn != null)
        MergeTo(target, addition.BasedOn);

      foreach(object key in addition.Resources.Keys)
        target.Resources[key] = addition.Resources[key];

      foreach(SetterBase setter in addition.Setters)
        target.Setters.Add(setter);

      foreach(TriggerBase trigger in addition.Triggers)
        target.Triggers.Add(trigger);
    }
  }
}
