/*
 * Abstract base for one publishable item. Subclasses build the item's title from given task
 * settings and a TV format, and list the file entries behind the item. The base holds the title,
 * description, duration, location and thumbnail data, and only subclasses can set the duration and
 * thumbnails.
 */
using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Media;
  using NAE;
  using NeTargetSettingsLib;
  
  namespace Elnolin.DataModel
  {
    public abstract class PublishDataItem
    {
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
        public abstract AETitle CreateTitle(ITaskSettings taskSettings, ELLEMEX_TV_FORMAT tvFormat);

        public abstract IEnumerable<TargetSettingsFileEntry> FileEntries { get; }

        public string Title { get; set; }

        public string Description { get; set; }

        public TimeSpan Duration { get; protected set; }

        public Uri Uri { get; set; }

        public Uri ThumbnailUri { get; protected set; }

        public ImageSource ThumbnailBitmap { get; protected set; }
    }
}
