using System;
using System.ComponentModel;
using Disc2Device.Helper;

namespace Disc2Device
{
  /// <summary>
  /// A description whose text is the string table entry under the given key.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
  {
    public LocalizableDescriptionAttribute(string resourceKey)
      : base(resourceKey)
    {
    }

    public override string Description
    {
      get { return StringLoader.LoadString(DescriptionValue); }
    }
  }
}
