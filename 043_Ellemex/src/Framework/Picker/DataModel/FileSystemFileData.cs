using System;
using System.Diagnostics;
using System.Threading;
using Ellemex.Duplicate;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.FSH.Elements;
using EllemexFIV.Common;

namespace Ellemex.Framework.Picker.DataModel
{
  /// <summary>
  /// Represents a file located on local drive.
  /// </summary>
  internal class FileSystemFileData : IFile, IDisposable
  {
    #region Properties

    /// <summary>
    /// Gets the display name of a file.
    /// </summary>
    /// <value>The display name of a file.</value>
    public string DisplayName {
      get { return displayName; }
    }

    /// <summary>
    /// Gets the URI representing the file on the file system.
    /// </summary>
    /// <value>The URI representing the file on the file system.</value>
    public Uri Uri { get; protected set; }

    /// <summary>
    /// Gets a boolean value indicating whether this object corresponds to a local folder.
    /// </summary>
    /// <value><see langword="true"/> if this object corresponds to a local folder; <see langword="false"/> otherwise.</value>
    public virtual bool IsFolder {
      get { return false; }
    }

    /// <summary>
    /// Gets small icon associated with a file.
    /// </summary>
    /// <value>Small icon associated with a file.</value>
    public System.Windows.Media.ImageSource SmallIcon { get; set; }

    /// <summary>
    /// Gets small icon associated with a file in open state.
    /// </summary>
    /// <value>Small icon associated with a file in open state.</value>
    public System.Windows.Media.ImageSource SmallIconOpen { get; set; }

    /// <summary>
    /// Gets a key that uniquely identifies a file in the file system.
    /// </summary>
    public string Key
    {
      // Key falls back to the display name when none was set. The folder constructor sets it only
      // when the name in the URI differs from the display name.
      get { return key ?? displayName; }
      protected set { key = value; }
  }

    /// <summary>
    /// Gets the apartment state of a thread running the folder scanning procedure.
    /// </summary>
    /// <value>The apartment state of a thread running the folder scanning procedure.</value>
  public ApartmentState WorkApartmentState
    {
      // Always STA. BeginPopulate gives the populating thread this apartment state, and the shell
      // COM interfaces are used on that thread.
      get { return ApartmentState.STA; }
  }


  #endregion

  #region Methods

    /// <summary>
    /// Performs a scan of a folder.
    /// </summary>
    /// <param name="callback">A callback to be called for each item in the directory. Necessary as an expression of the scope of the directory.</param>
  public virtual void Populate(PopulateCallback callback)
  {
      // A file has no children. Calling this only reports a trace failure and never invokes the
      // callback.
      Trace.Fail("Trying to populate a file!");
    }

    /// <summary>
    /// Releases all associated resources.
    /// </summary>
    /// <param name="disposing">A value indicating whether unmanaged and managed resources are to be disposed or only unmanaged resources are to be released.</param>
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Releases all associated resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // After an explicit dispose the finalizer is not needed. Without this call, Dispose(false)
      // would run again later on the finalizer thread.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Performs finalization of this object.
    /// </summary>
    ~FileSystemFileData()
    {
      Dispose(false);
  }
  #endregion

  #region Constructors and Destructors

    /// <summary>
    /// uri may be null when the item has no file system path.
    /// </summary>
    internal FileSystemFileData(string displayName, Uri uri)
        : this(displayName)
    {
      Uri = uri;
    }

    /// <summary>
    /// Leaves Uri null. It is used by the folder constructor that gets no pidl.
    /// </summary>
    protected FileSystemFileData(string displayName)
    {
      this.displayName = displayName;
  }

  #endregion

  #region Private Members

    private string key;
    private readonly string displayName;

  #endregion
  }
}
