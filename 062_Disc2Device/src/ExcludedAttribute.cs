using System;

namespace Disc2Device
{
  /// <summary>
  /// Marks an enumeration value that is not offered as a choice.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class ExcludedAttribute : Attribute
  {
  }
}
