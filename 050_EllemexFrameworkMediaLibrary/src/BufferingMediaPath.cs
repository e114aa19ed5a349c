/*
 * Wraps a media path whose existence flag and last-write time are fixed when it is built, so the
 * overrides answer from those stored values and never reflect later changes to the file.
 */
using System;

namespace Ellemex.Framework.MediaLibrary {
  using Ellemex.Framework.SmmBasics;

  public class BufferingMediaPath : MediaPath {
    private bool isExisting;
    private DateTime fileModificationTimeUtc;

    /// <summary>
    /// Copies both values out of the metadata provider once; a null provider is rejected before
    /// anything is read.
    /// </summary>
    public BufferingMediaPath(Uri uri, BasicMetadataProvider basicMetadata, Boolean isDirectory = false) : base(uri, isDirectory) {
      if (basicMetadata == null) throw new ArgumentNullException("basicMetadata");
      this.isExisting = basicMetadata.IsExisting;
      this.fileModificationTimeUtc = basicMetadata.FileModificationTime;
    }

    public BufferingMediaPath(Uri uri, Boolean isExisting, DateTime fileModificationTimeUtc, Boolean isDirectory = false) : base(uri, isDirectory) {
      this.isExisting = isExisting;
      this.fileModificationTimeUtc = fileModificationTimeUtc;
    }

    public override Boolean IsExisting() {
      return this.isExisting;
    }

    public override DateTime TryGetLastWriteTimeUtc() {
      return this.fileModificationTimeUtc;
    }
  }
}
