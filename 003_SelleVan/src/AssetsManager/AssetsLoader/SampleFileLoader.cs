/*
 * Fills the sample file library of a SampleFileProvider. LoadAsync runs DoWork on a
 * BackgroundWorker, which clears the library and then adds entries from two SampleFilesCreator
 * passes, one for video and one for images. BuildSampleLibrary instead reads an XML list of sample
 * groups and files, works out format flags from each file's attributes and adds the files that
 * exist. RunWorkerCompleted raises LoadCompleted on the UI dispatcher and detaches the worker's
 * handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal sealed class SampleFileLoader : ILoader
    {
        /// <summary>
        /// Both DoWork and BuildSampleLibrary write to this provider. DoWork assumes it is
        /// non-null; BuildSampleLibrary checks.
        /// </summary>
        private SampleFileProvider _provider;
        /// <summary>
        /// Keeps only the most recent exception swallowed by BuildSampleLibrary; earlier ones are
        /// overwritten.
        /// </summary>
        private Exception _lastErr;
        public SampleFileLoader(SampleFileProvider provider)
        {
            this._provider = provider;
        }

        #region ILoader Members

        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += this.RunWorkerCompleted;
            worker.DoWork += this.DoWork;
            worker.RunWorkerAsync();
        }

        #endregion

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // The result is false until both passes have completed.
            e.Result = false;
            if (!(sender is BackgroundWorker))
            {
                return;
            }
            // The library is cleared first, so a reload replaces the entries instead of appending
            // duplicates.
            this._provider.ClearSampleFileLibrary();

            // Each media type gets its own creator. MediaType is set before OpenAcme runs, and
            // each pass's entries are added under that type.
            SampleFilesCreator creator = new SampleFilesCreator();
            creator.MediaType = MediaTypes.Video;
            AcmeAdapter.OpenAcme(creator);

            int count = 0;
            foreach (var asset in creator.SampleFileEntries)
            {
                this._provider.AddToLibrary(asset, MediaTypes.Video);
            }
            count += creator.SampleFileEntries.Count;

            creator = new SampleFilesCreator();
            creator.MediaType = MediaTypes.Image;
            AcmeAdapter.OpenAcme(creator);
            foreach (var asset in creator.SampleFileEntries)
            {
                this._provider.AddToLibrary(asset, MediaTypes.Image);
            }
            // The logged count is the video entries plus the image entries.
            count += creator.SampleFileEntries.Count;
            NVTrace.TraceOutput("Load {0} Sample files from Ellemex Content.", count);
            e.Result = true;
        }

        /// <summary>
        /// Returns false only when the path or the provider is null. Once parsing starts it returns
        /// true even if an exception stopped it, and the error is kept in _lastErr.
        /// </summary>
        private bool BuildSampleLibrary(string sampleConfigFile, bool clearOldSamples)
        {
            if (sampleConfigFile == null)
            {
                return false;
            }
            if (this._provider == null)
            {
                return false;
            }
            if (clearOldSamples)
            {
                this._provider.ClearSampleFileLibrary();
            }
            XmlTextReader xmlTextReader = null;
            try
            {
                xmlTextReader = new XmlTextReader(sampleConfigFile);
                // A null resolver keeps the reader from fetching external resources that the
                // document refers to.
                xmlTextReader.XmlResolver = null;
                xmlTextReader.MoveToContent();
                // Reading starts at the first SampleGroup below the root and then walks its
                // siblings.
                if (xmlTextReader.ReadToDescendant("SampleGroup"))
                {
                    // The root is the path up to its last backslash, so "C:\Samples\list.xml"
                    // gives "C:\Samples". A path with no backslash makes Remove throw, which the
                    // ArgumentException handler catches.
                    string rootPath = sampleConfigFile.Remove(sampleConfigFile.LastIndexOf('\\'));
                    do
                    {
                        // A group whose type is not "video" or "picture" is skipped as a whole.
                        MediaTypes mediaType = SampleFileLoader.GetMediaType(xmlTextReader.GetAttribute("type"));
                        if (mediaType != MediaTypes.None)
                        {
                            string group = xmlTextReader.GetAttribute("name");
                            // Each SampleFile element inside the group is read in turn.
                            if (xmlTextReader.ReadToDescendant("SampleFile"))
                            {
                                do
                                {
                                    // Each attribute that is present adds its category flag and
                                    // one value flag. Any value other than the exact match counts
                                    // as the alternative. For example, resolution "hd", tvstandard
                                    // "pal" and aspectratio "16:9" give Resolution | HD |
                                    // VideoMode | Pal | AR | SixteenToNine.
                                    AssetFormatFactor assetFormatFactor = AssetFormatFactor.None;
                                    string resolution = xmlTextReader.GetAttribute("resolution");
                                    if (resolution != null)
                                    {
                                        assetFormatFactor |= AssetFormatFactor.Resolution | (SampleFileLoader.StringEqual(resolution, "SD") ? AssetFormatFactor.SD : AssetFormatFactor.HD);
                                    }
                                    string videoMode = xmlTextReader.GetAttribute("tvstandard");
                                    if (videoMode != null)
                                    {
                                        assetFormatFactor |= AssetFormatFactor.VideoMode | (SampleFileLoader.StringEqual(videoMode, "NTSC") ? AssetFormatFactor.Ntsc : AssetFormatFactor.Pal);
                                    }
                                    string aspectRatio = xmlTextReader.GetAttribute("aspectratio");
                                    if (aspectRatio != null)
                                    {
                                        assetFormatFactor |= AssetFormatFactor.AR | (SampleFileLoader.StringEqual(aspectRatio, "4:3") ? AssetFormatFactor.FourToThree : AssetFormatFactor.SixteenToNine);
                                    }
                                    // The element's text is the file path relative to the root
                                    // folder.
                                    string relativePath = xmlTextReader.ReadString();
                                    try
                                    {
                                        // A bad path is recorded and only that file is skipped,
                                        // and files that do not exist are left out. The loop then
                                        // goes on with the next sibling.
                                        Uri fileUri = new Uri(Path.Combine(rootPath, relativePath));
                                        if (System.IO.File.Exists(fileUri.LocalPath))
                                        {
                                            this._provider.AddToLibrary(fileUri.LocalPath, mediaType, group, assetFormatFactor);
                                        }
                                    }
                                    catch (ArgumentNullException ex)
                                    {
                                        this._lastErr = ex;
                                    }
                                    catch (UriFormatException ex)
                                    {
                                        this._lastErr = ex;
                                    }
                                    catch (ArgumentException ex)
                                    {
                                        this._lastErr = ex;
                                    }
                                }
                                while (xmlTextReader.ReadToNextSibling("SampleFile"));
                            }
                            // After the last SampleFile this consumes the group's end tag, so the
                            // reader is left at group level for the next SampleGroup search.
                            xmlTextReader.ReadEndElement();
                        }
                    }
                    while (xmlTextReader.ReadToNextSibling("SampleGroup"));
                }
            }
            catch (FileNotFoundException ex)
            {
                this._lastErr = ex;
            }
            catch (DirectoryNotFoundException ex)
            {
                this._lastErr = ex;
            }
            catch (InvalidOperationException ex)
            {
                this._lastErr = ex;
            }
            catch (UriFormatException ex)
            {
                this._lastErr = ex;
            }
            catch (XmlException ex)
            {
                this._lastErr = ex;
            }
            catch (ArgumentException ex)
            {
                this._lastErr = ex;
            }
            finally
            {
                // The reader is closed whether parsing finished or failed.
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                }
            }

            return true;
        }

        private static MediaTypes GetMediaType(string mediaType)
        {
            if (mediaType == null)
            {
                return MediaTypes.None;
            }
            MediaTypes result = MediaTypes.None;
            // Matching is exact and case-sensitive, so "Video" maps to None.
            switch (mediaType)
            {
                case "video":
                    result = MediaTypes.Video;
                    break;
                case "picture":
                    result = MediaTypes.Image;
                    break;
            }
            return result;
        }

        /// <summary>
        /// With no application, the handler returns before raising LoadCompleted and before
        /// detaching itself.
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            if (LoadCompleted != null)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => LoadCompleted(this, e)));
            }

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.RunWorkerCompleted -= this.RunWorkerCompleted;
                worker.DoWork -= this.DoWork;
            }
        }

        /// <summary>
        /// Ordinal comparison that ignores case, so "sd" matches "SD".
        /// </summary>
        private static bool StringEqual(string strA, string strB)
        {
            return string.Compare(strA, strB, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
