/*
 * Turns one media item into thumbnails of several sizes and stores each one. ExtractThumbnail
 * builds a ThumbnailTarget for each requested entry, renders a JPEG into each target's
 * TargetStream, then copies it either to its own file or into a slot of a shared storage file
 * behind four hash bytes, and finally disposes the streams. Local image files are decoded
 * directly. Other items get the first target's image from a thumbnail interface, and the remaining
 * sizes are scaled from that image.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.Toolkit;
using Guid = System.Guid;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// A serializable request. MediaKind is held as an int and cast back in ExtractThumbnail, and
    /// FilesAndSizes starts empty and must be filled before extraction, because each entry becomes
    /// one target.
    /// </summary>
    [Serializable]
    internal class ExtractThumbnailInvokeData
    {
        public ExtractThumbnailInvokeData(string sourceUri, MediaKind mk, string mediaType, Int64 LongHash, double rotation)
        {
            SourceUri = sourceUri;
            MediaKind = (int)mk;
            MediaType = mediaType;
            FilesAndSizes = new List<ThumbnailFileAndSize>();
            this.LongHash = LongHash;
            Rotation = rotation;
        }

        public string SourceUri { get; private set; }

        public string MediaType { get; private set; }

        public int MediaKind { get; private set; }

        public List<ThumbnailFileAndSize> FilesAndSizes { get; set; }

        public Int64 LongHash { get; private set; }

        public double Rotation { get; private set; }
    }

    /// <summary>
    /// Pairs one requested thumbnail with the stream rendered for it. Size, file and slots are read
    /// through from the ThumbnailFileAndSize, and StoredSize is written back to it after storage.
    /// </summary>
    internal class ThumbnailTarget
    {
        private ThumbnailFileAndSize tnFileAndSize;

        public ThumbnailTarget(ThumbnailFileAndSize tnFileAndSize, Int64 LongHash)
        {
            this.tnFileAndSize = tnFileAndSize;
            this.LongHash = LongHash;
        }

        public int SizeInPixel
        {
            get { return tnFileAndSize.SizeInPixels; }
        }

        public ThumbnailSize Size
        {
            get { return (ThumbnailSize)tnFileAndSize.Size; }
        }

        public string TargetFile
        {
            get { return tnFileAndSize.ThumbnailFile; }
        }

        public Stream TargetStream { get; set; }

        public StorageSlots StorageSlots
        {
            get { return tnFileAndSize.StorageSlots; }
        }

        public Int64 LongHash { get; private set; }

        /// <summary>
        /// The length of the hash prefix written before each slotted thumbnail; slot lengths and
        /// the icon size limit include it.
        /// </summary>
        public const ushort NumberSecurityBytes = 4; // bytes

        /// <summary>
        /// Attributes such as read-only are cleared on an existing file so that FileMode.Create can
        /// overwrite it. A null TargetStream stores nothing and leaves StoredSize unchanged.
        /// </summary>
        public void CopyThumbnailToStorage(ref ExtractionResultData erd)
        {
            if(File.Exists(TargetFile) && File.GetAttributes(TargetFile) != FileAttributes.Normal)
            {
                File.SetAttributes(TargetFile, FileAttributes.Normal);
            }

            if (TargetStream != null)
            {
                using (Stream target = GetStorageStream(ref erd))
                {
                    // The copy starts at the stream's current position, while StoredSize records
                    // the full stream length.
                    TargetStream.CopyTo(target);
                    tnFileAndSize.StoredSize = (int)TargetStream.Length;
                }
            }
        }

        /// <summary>
        /// A target file takes precedence. Otherwise the thumbnail goes into the shared slot file,
        /// and the chosen slot is added to erd, which is created on first use; hence the ref
        /// parameter.
        /// </summary>
        private Stream GetStorageStream(ref ExtractionResultData erd)
        {
            Stream target = null;
            if (!String.IsNullOrEmpty(TargetFile))
            {
                target = new FileStream(TargetFile, FileMode.Create);
            }
            else
            {
                // Users must take care to not exceed their bounds
                if (TargetStream.Length > 262144) // 2^18 Bytes
                {
                    throw new SmmException("Thumbnail too large");
                }

                StorageSlot slot;
                
                target = GetStorageStream(
                    StorageSlots,
                    TargetStream.Length,
                    LongHash,
                    out slot);

                if (erd == null)
                {
                    erd = new ExtractionResultData();
                }

                erd.Add(slot);
            }
            return target;
        }

        /// <summary>
        /// Reserves a slot for the length plus the four hash bytes, opens the slot file for shared
        /// write, positions it at the slot, and writes the first four bytes of
        /// BitConverter.GetBytes(LongHash), leaving the stream ready for the thumbnail data. The
        /// checked cast throws OverflowException when the total exceeds 65535; for example, a
        /// 65532-byte thumbnail needs 65536.
        /// </summary>
        public static Stream GetStorageStream(
            StorageSlots slots,
            Int64 streamLength,
            Int64 LongHash,
            out StorageSlot target)
        {
            target = StorageSlots.FindSlot(slots, checked((ushort)(streamLength + ThumbnailTarget.NumberSecurityBytes)));

            FileStream outputStream = new FileStream(
                slots.Filename,
                FileMode.OpenOrCreate,
                FileAccess.Write,
                FileShare.ReadWrite
                );
            outputStream.Seek(target.Position, SeekOrigin.Begin);

            byte[] buffer = BitConverter.GetBytes(LongHash);
            outputStream.Write(buffer, 0, 4);

            return outputStream; // Caller has to close stream
        }
    }

    internal static class ThumbnailExtractor
    {
        internal const string CrashingUri = "CU-DF373305-8BEC-4A9A-B18E-B2B9E70738E9-0";
       
        public static ExtractionResultData ExtractThumbnail(ExtractThumbnailInvokeData data)
        {
            List<ThumbnailTarget> targets = new List<ThumbnailTarget>();
            foreach (ThumbnailFileAndSize tnFileAndSize in data.FilesAndSizes)
            {
                ThumbnailTarget target = new ThumbnailTarget(tnFileAndSize, data.LongHash);
                targets.Add(target);
            }

            return ExtractThumbnail(data.SourceUri, targets, (MediaKind)data.MediaKind, data.MediaType, data.Rotation);
        }

        /// <summary>
        /// Extracts the thumbnail.
        /// </summary>
        private static ExtractionResultData ExtractThumbnail(string sourceFileUri, IEnumerable<ThumbnailTarget> targets, 
            MediaKind mediaKind, string mediaType, double rotation)
        {
            ExtractionResultData result = new ExtractionResultData();
            if (string.IsNullOrEmpty(sourceFileUri))
            {
                throw new ArgumentException("Argument null or empty", "sourceFileUri");
            }

            // For a URI ending with CrashingUri, the divisor is the parsed last character, 0, so
            // the division throws DivideByZeroException before any rendering.
            if (sourceFileUri.EndsWith(CrashingUri))
            {
                // This will crash the process
                int i, j;
                var numberString = CrashingUri[CrashingUri.Length - 1];
                i = int.Parse(numberString.ToString());
                j = 1 / i;
                Logger.Debug(j);
            }

            InternalCreateThumbnails(sourceFileUri, mediaKind, targets, mediaType,rotation);

            // Storage starts only after all rendering returns. An exception from rendering, other
            // than the TimeoutException absorbed in CreateDefaultThumbnailStreams, skips storage.
            foreach (ThumbnailTarget target in targets)
            {
                target.CopyThumbnailToStorage(ref result);
            }
            
            foreach (ThumbnailTarget target in targets)
            {
                if (target.TargetStream != null)
                {
                    // The cast is needed because MemoryStreamOnStreamAdapter.Dispose hides rather
                    // than overrides. Calling Dispose through a Stream reference would not release
                    // its StreamAdapter.
                    MemoryStreamOnStreamAdapter memoryStreamOnStreamAdapter = target.TargetStream as MemoryStreamOnStreamAdapter;
                    if (memoryStreamOnStreamAdapter != null)
                    {
                        // Close underlying stream incl. disposing COM interface stream
                        memoryStreamOnStreamAdapter.Dispose();
                    }
                    else
                    {
                        target.TargetStream.Dispose();
                    }
                    target.TargetStream = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Only image items given as file URIs are decoded directly, with rotation passed as 0 so
        /// that orientation comes from AutoOrientate. Everything else, including non-file images,
        /// goes through the thumbnail interface with the caller's rotation.
        /// </summary>
        private static void InternalCreateThumbnails(string itemUri, MediaKind mediaKindValue, IEnumerable<ThumbnailTarget> targets, string mediaType, double rotation)
        {
            Uri uItemUri = new Uri(itemUri);

            if (mediaKindValue == MediaKind.Image && uItemUri.IsFile)
            {
                CreateImageThumbnailStreams(uItemUri, targets, 0.0);
            }
            else
            {
                CreateDefaultThumbnailStreams(uItemUri, targets, mediaType, rotation);
            }
        }

        /// <summary>
        /// Thumbnails priorities x y z
        /// x - localsourcefile
        /// y - configured smallest thumbnail size
        /// z - configured image source 'Database'
        /// </summary>
        private static void CreateDefaultThumbnailStreams(Uri uItemUri, IEnumerable<ThumbnailTarget> targets, string mediaType, double rotation)
        {
            try
            {

                // Opens the item through UriAccessFactory as the interface that returns a ready
                // thumbnail stream for a media type and pixel size.
                NMDataServicesLib.INMDSGetObjectThumbnail2 getObjectThumbnail2 = UriAccessFactory.OpenUriAs<NMDataServicesLib.INMDSGetObjectThumbnail2>(uItemUri);

                List<ThumbnailTarget> remainingTargets = new List<ThumbnailTarget>();
                Uri tmpTnFileUri = null;

                // Only the first target is fetched from the interface; the rest are collected in
                // remainingTargets and scaled from that image.
                bool useDB2 = true;
                foreach (ThumbnailTarget target in targets)
                {
                    if (useDB2)
                    {
                        // Non-file URIs add bit 256 to the flags, so 3 becomes 259.
                        uint flags = 3u;
                        if (!uItemUri.IsFile)
                        {
                            flags = 259u;
                        }
                        ComStreamAdapter thumbnailFromDB2Stream = new ComStreamAdapter(getObjectThumbnail2.GetThumbnailStream(mediaType, target.SizeInPixel, flags));

                        target.TargetStream = thumbnailFromDB2Stream;
                        target.TargetStream.Seek(0, SeekOrigin.Begin);
                        // With a target file, the fetched image is written to that file at once
                        // and the stream is released. Later scaling then reads the file through
                        // tmpTnFileUri, and the first target keeps a null TargetStream.
                        if (target.TargetFile != null)
                        {
                            using (FileStream tmpTnStream = new FileStream(target.TargetFile, FileMode.Create))
                            {
                                target.TargetStream.CopyTo(tmpTnStream);
                            }
                            target.TargetStream.Dispose();
                            target.TargetStream = null;
                            tmpTnFileUri = new Uri(target.TargetFile);
                        }
                        useDB2 = false; // only get smallest thumb from db2 
                        continue;
                    }
                    remainingTargets.Add(target);
                }

                if (remainingTargets.Any())
                {
                    // The remaining targets are scaled either from the file just written or from
                    // the first target's stream, which CreateImageThumbnailStreams rewinds
                    // afterwards.
                    if (tmpTnFileUri != null)
                    {
                        CreateImageThumbnailStreams(tmpTnFileUri, remainingTargets, rotation);
                    }
                    else
                    {
                        CreateImageThumbnailStreams(targets.First().TargetStream, remainingTargets, rotation);
                    }

                    // AdjustThumbnailSizeInPixel re-encodes the first target only when its stream
                    // exceeds 262144 bytes.
                    AdjustThumbnailSizeInPixel(targets.First());
                }
                // The first target is rendered again from its own stream, which replaces it with a
                // JPEG at its size and rotation. When the image went to a file, that stream is
                // null and the call returns at once.
                if (targets.Count() > 0)
                {
                    CreateImageThumbnailStreams(targets.First().TargetStream, new List<ThumbnailTarget>() { targets.First() }, rotation);
                }
            }
            catch(TimeoutException te)
            {
                // This may occur for uncompleted network access
                Trace.TraceWarning("TimeoutException, probably since license blocked the thread: ",te.ToString());
            }
        }

        /// <summary>
        /// A null URI renders nothing and leaves every TargetStream as it was.
        /// </summary>
        private static void CreateImageThumbnailStreams(Uri itemUri, IEnumerable<ThumbnailTarget> targets, double rotation)
        {
            if (itemUri == null)
            {
                return;
            }
            using (Profiler.CreateSample("ThumbnailExtractor.CreateImageThumbnail"))
            {
                using (ImageManager im = new ImageManager(itemUri))
                {
                    CreateThumbnailStreamsFromImageManager(im, targets, rotation);
                }
            }
        }

        /// <summary>
        /// The source is rewound after rendering so that it can be read again;
        /// CreateDefaultThumbnailStreams relies on this when it renders the first target after the
        /// remaining ones.
        /// </summary>
        private static void CreateImageThumbnailStreams(Stream source, IEnumerable<ThumbnailTarget> targets, double rotation)
        {
            if (source == null)
            {
                return;
            }
            using (Profiler.CreateSample("ThumbnailExtractor.CreateImageThumbnail"))
            {
                using (ImageManager im = new ImageManager(source, false))
                {
                    CreateThumbnailStreamsFromImageManager(im, targets, rotation);
                    source.Seek(0, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// The same ImageManager is resized for every target: first to the first target's size,
        /// then to each following size, and each step is exported as its own JPEG stream. Rotation
        /// is applied once after the first resize, and a rotation of exactly 0 uses AutoOrientate
        /// instead.
        /// </summary>
        private static void CreateThumbnailStreamsFromImageManager(ImageManager imageManager, IEnumerable<ThumbnailTarget> targets, double rotation)
        {
            imageManager.Init();
            imageManager.Resize(targets.FirstOrDefault().SizeInPixel);
            if (rotation != 0.0)
            {
                imageManager.Rotate(rotation);
            }
            else
            {
                imageManager.AutoOrientate();
            }

            bool first = true;

            int tiny = -1;
            int icon = -1;
            int index = 0;
            foreach (ThumbnailTarget target in targets)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    imageManager.Resize(target.SizeInPixel);
                }
                target.TargetStream = imageManager.ExportToJpeg();

                if (target.Size == ThumbnailSize.Tiny)
                {
                    tiny = index;
                }
                else if (target.Size == ThumbnailSize.Icon)
                {
                    icon = index;
                }
                index++;
            }
            // An icon longer than 65531 bytes plus the four hash bytes would not fit a ushort slot
            // length, so when a tiny target exists, the icon is replaced by a copy of the tiny
            // image. Example: a 70000-byte icon becomes the tiny bytes in a new
            // MemoryStreamOnStreamAdapter.
            if (icon >= 0 && tiny >= 0 && targets.ElementAt(icon).TargetStream.Length > (ushort.MaxValue - ThumbnailTarget.NumberSecurityBytes))
            {
                targets.ElementAt(icon).TargetStream.Dispose();
                targets.ElementAt(icon).TargetStream = null;

                targets.ElementAt(icon).TargetStream = new MemoryStreamOnStreamAdapter();
                targets.ElementAt(tiny).TargetStream.CopyTo(targets.ElementAt(icon).TargetStream);

                // Both streams are rewound after the copy, because storage later copies from the
                // current position.
                targets.ElementAt(tiny).TargetStream.Seek(0, SeekOrigin.Begin);
                targets.ElementAt(icon).TargetStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Only a stream above 262144 bytes is decoded again and re-exported at the target's pixel
        /// size with automatic orientation. The new JPEG replaces the old stream in TargetStream.
        /// </summary>
        private static void AdjustThumbnailSizeInPixel(ThumbnailTarget target)
        {
            if (target.TargetStream != null && target.TargetStream.Length > 262144) // 2^18 Bytes
            {
                using (ImageManager im = new ImageManager(target.TargetStream, true))
                {
                    im.Init();
                    im.Resize(target.SizeInPixel);
                    im.AutoOrientate();

                    target.TargetStream = im.ExportToJpeg();
                }
            }
        }
    }
}
