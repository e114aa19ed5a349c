using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elnolin.Sdk;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  /// <summary>
  /// <para>Custom exception for failed analysis of target-settings files.</para>
  /// </summary>
  [Serializable]
  public class AnalyzeException : InternalException
  {
    /// <summary>
    /// Null unless the constructor taking a file list was used.
    /// </summary>
    private readonly IList<TargetSettingsFileEntry> files;

    public IList<TargetSettingsFileEntry> Files
    {
      get { return files; }
    }

    #region Class constructors

    /// <summary>
    /// <para>Default constructor.</para>
    /// </summary>
    public AnalyzeException() : base()
    {
    }

    /// <summary>
    /// <para>Constructor with message as param.</para>
    /// </summary>
    /// <param name="message">
    /// <para>Message describing the exception.</para>
    /// </param>
    public AnalyzeException(String message) : base(message)
    {
    }

    /// <summary>
    /// <para>Constructor with message and inner exception as param.</para>
    /// </summary>
    /// <param name="message">
    /// <para>Message describing the exception.</para>
    /// </param>
    /// <param name="innerException">
    /// <para>Inner exception causing this exception.</para>
    /// </param>
    public AnalyzeException (String message, Exception innerException) 
      : base(message, innerException)
    {
    }

    /// <summary>
    /// The list is stored by reference, not copied.
    /// </summary>
    public AnalyzeException(String message, Exception innerException, IList<TargetSettingsFileEntry> files)
      : base(message, innerException)
    {
      this.files = files;
    }
    
    /// <summary>
    /// <para>Deserialization constructor</para>
    /// </summary>
    /// <param name="info">
    /// <para>Serialization info container.</para>
    /// </param>
    /// <param name="context">
    /// <para>Serialization context.</para>
    /// </param>
    protected AnalyzeException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // The key must match GetObjectData. The "as" cast gives null if the stored value is not such
      // a list.
      this.files = info.GetValue("Files", typeof(IList<TargetSettingsFileEntry>)) as IList<TargetSettingsFileEntry>;
    }

    /// <summary>
    /// <para>Serialize this instance.</para>
    /// </summary>
    /// <param name="info">
    /// <para>Serialization info container.</para>
    /// </param>
    /// <param name="context">
    /// <para>Serialization context.</para>
    /// </param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The base call goes first so the message and inner exception are written along with the
      // files.
      base.GetObjectData(info, context);
      // Stored under the same key the deserialization constructor reads.
      info.AddValue("Files", this.files, typeof(IList<TargetSettingsFileEntry>));
    }
    #endregion Class constructors
  }
}
#pragma warning restore 1591
