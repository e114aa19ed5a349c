using System;

namespace Ellemex.Recode.Helper
{
  /// <summary>
  /// NestedUpdater is a utility class for suspending all xxxChanged events within the scope
  /// of the instantiated NestedUpdater object.
  /// </summary>
  /// <example>
  /// To update any of the properties on IRecodeProject without all the corresponding
  /// <c>xxxChanged</c> events being sent per properties namedfiles can be used like this:
  /// <code>
  /// using (NestedUpdater.Create(project))
  /// {
  ///   project.Profile = project.Settings.Profiles[1];
  ///   project.Target = project.Settings.Targets[0];
  ///   project.Source = project.Settings.Sources[3];
  /// }
  /// </code>
  /// </example>
  internal class NestedUpdater : IDisposable
  {
    protected INestedUpdate UpdatableObject;
    protected bool IsDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="NestedUpdater"/> class.
    /// </summary>
    /// <param name="obj">The <see cref="INestedUpdate"/> object to update.</param>
    public NestedUpdater(INestedUpdate obj)
    {
      UpdatableObject = obj;
      UpdatableObject.UpdateReferenceCounter++;
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    /// <remarks>
    /// This method decrements the update reference counter of the underlying object.
    /// </remarks>
    public void Dispose()
    {
      // This guard makes a second Dispose a no-op, so the counter is never decremented twice.
      if (IsDisposed == false)
      {
        IsDisposed = true;
        UpdatableObject.UpdateReferenceCounter--;
      }
    }
  }
}
