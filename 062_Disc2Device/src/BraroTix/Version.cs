/*
 * Fixed version numbers, with VersionString repeating them as dotted text.
 */
namespace BraroTix
{
  using System;

  public static class Version
  {
    public const Int32 Major = 29;
    public const Int32 Minor = 5;
    public const Int32 Branch = 1;
    public const Int32 Build = 3;
    public const String VersionString = "29.5.1.3";
  }
}
