/*
 * Describes the side-by-side layout of an installation as a tree of property bags with getters and
 * setters. A generation maps string keys to product lines. Each line holds its folder paths, its
 * registry key paths and a map of applications. Defining CODE_ANALYSIS keeps the SuppressMessage
 * attributes in the build, because the compiler drops that attribute when the symbol is not
 * defined.
 */
#define CODE_ANALYSIS

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper;

/// <summary>
///   Provides information about the SXS layout of a Ellemex installation.
/// </summary>
public static partial class EllemexSXS
{
  #region "SXS"

  /// <summary>
  /// Root of the tree; ProductLines is its only link down to folders, registry data and
  /// applications.
  /// </summary>
  private class Generation
  {
    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Id { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Name { get; set; }

    public IDictionary<string, ProductLine> ProductLines { get; set; }
  }

  /// <summary>
  /// Groups the locations of one line: Folders holds file system paths, Registry holds key paths,
  /// and Applications holds per-application entries keyed by string.
  /// </summary>
  private class ProductLine
  {
    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Id { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Name { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public Folders Folders { get; set; }

    public Registry Registry { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public IDictionary<string, Application> Applications { get; set; }
  }

  private class Folders
  {
    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string AllUsers { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string CurrentUser { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string SharedForAll { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string SharedForGeneration { get; set; }
  }

  /// <summary>
  /// Registry key paths for one line: Shared holds the keys shared at wider levels, and the other
  /// two hold the line's own installation and application keys.
  /// </summary>
  private class Registry
  {
    public SharedRegistry Shared { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public RegistryKeys Installation { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public RegistryKeys Applications { get; set; }
  }

  private class SharedRegistry
  {
    public RegistryKeys ForAll { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public RegistryKeys ForLines { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public RegistryKeys ForApplications { get; set; }
  }

  /// <summary>
  /// Each key location is a pair of path strings, LocalMachine and CurrentUser; nothing in this
  /// type checks or opens them.
  /// </summary>
  private class RegistryKeys
  {
    public string LocalMachine { get; set; }
    public string CurrentUser { get; set; }
  }

  /// <summary>
  /// One application entry; SubKey and Folder are stored as given, with no validation or path
  /// combining in this type.
  /// </summary>
  private class Application
  {
    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Id { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Name { get; set; }

    [SuppressMessage ("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "SubKey")]
    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string SubKey { get; set; }

    [SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Folder { get; set; }
  }

  #endregion
}
