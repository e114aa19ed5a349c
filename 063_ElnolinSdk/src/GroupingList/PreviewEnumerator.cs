namespace Elnolin.Sdk.GroupingList {
  using System;
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// An enumerator that has already moved to the first element when it is made: Current shows the
  /// next element before MoveNext is called for it, and is the default value (null) once the
  /// sequence is at its end.
  /// </summary>
  public sealed class PreviewEnumerator<T> : IEnumerator<T> {
    private readonly IEnumerator<T> inner;

    public PreviewEnumerator(IEnumerable<T> source) {
      if (source == null) {
        throw new ArgumentNullException("source");
      }

      this.inner = source.GetEnumerator();
      this.MoveNext();
    }

    /// <summary>
    /// Over an untyped sequence (e.g. a query), each element taken as a T.
    /// </summary>
    public PreviewEnumerator(IEnumerable source)
      : this(CastSource(source)) {
    }

    public T Current { get; private set; }

    object IEnumerator.Current {
      get { return this.Current; }
    }

    private static IEnumerable<T> CastSource(IEnumerable source) {
      if (source == null) {
        throw new ArgumentNullException("source");
      }

      foreach (var item in source) {
        yield return (T)item;
      }
    }

    public bool MoveNext() {
      if (this.inner.MoveNext()) {
        this.Current = this.inner.Current;
        return true;
      }

      this.Current = default(T);
      return false;
    }

    public void Reset() {
      throw new NotSupportedException();
    }

    public void Dispose() {
      this.inner.Dispose();
    }
  }
}
