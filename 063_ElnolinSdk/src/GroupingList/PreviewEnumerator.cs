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

    public T Current { get; private set; }

    object IEnumerator.Current {
      get { return this.Current; }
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
