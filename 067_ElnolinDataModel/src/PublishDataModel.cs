/*
 * Collects publish items in order and turns them into an AEProject in CreateProject. That method
 * gives up when any local item file is offline. Otherwise it builds one target-settings task and
 * one title per item, polling a cancel callback throughout. It then picks a menu template from the
 * publish settings, which the first themed slideshow's label can override, applies it, blanks the
 * theme-name text in its menus and applies the target settings. Files that fail analysis are
 * reported through CreateProjectException, while cancellation and other failures yield null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Xml.Linq;
using ACMELib;
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using static Ellemex.MediaLibrary.SmmComponents;
using Ellemex.MovieWizardLibrary;
using NeTargetSettingsLib;
using Elnolin.Sdk.ViewModels;
using NAE;
using NEE;

namespace Elnolin.DataModel
{
    /// <summary>
    /// NonShared makes MEF create a new instance, with its own empty Items list, for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class PublishDataModel
    {
        /// <summary>
        /// Set by every CreateProject call. Because the reference is weak, this model does not keep
        /// the TargetSettingsProject alive, yet CancelEstimation can still reach it while it
        /// exists.
        /// </summary>
        private WeakReference targetSettingsProjectRef;
        private readonly ITemplateManager templateManager;
        private readonly ITemplateScanner templateScanner;
        private readonly List<PublishDataItem> items = new List<PublishDataItem>();

        [ImportingConstructor]
        public PublishDataModel(ITemplateManager templateManager, ITemplateScanner templateScanner)
        {
            this.templateManager = templateManager;
            this.templateScanner = templateScanner;
        }

        /// <summary>
        /// Verify that all slideshows comply with SelleVan's individual slideshow length limit.
        /// </summary>
        public bool VerifySelleVanClipLimit()
        {
            // Only slideshow items are checked. With no slideshows, All returns true.
            return Items.OfType<PublishDataItemSlideshow>().All(slideshow => slideshow.VerifySelleVanClipLimit());
        }

        #region Public properties

        /// <summary>
        /// Returns the publish items.
        /// </summary>
        public IList<PublishDataItem> Items
        {
            // Returns the live list, so callers can add or remove items directly. Items keep
            // insertion order, which is also the order of the titles in the created project.
            get { return items; }
        }

        #endregion

        #region Public methods

        public void AddMusic(Uri uri, string artist, string album, string title, TimeSpan duration)
        {
            Items.Add(new PublishDataItemMusic(uri, artist, album, title, duration));
        }

        public void AddVideo(string title, Uri uri, TimeSpan duration, ImageSource thumbnailBitmap)
        {
            Items.Add(new PublishDataItemVideo(title, uri, duration, thumbnailBitmap));
        }

        public void AddSlideshow(PublishDataItemSlideshow slideshow)
        {
            Items.Add(slideshow);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public AEProject CreateProject(PublishSettings publishSettings, bool analyzeTargetSettings, Func<bool> cancelCallback)
        {
            // Both arguments are required; items are not checked here, and an empty Items list
            // gives a project with no titles.
            if (publishSettings == null)
            {
                throw new ArgumentNullException("publishSettings");
            }

            if (cancelCallback == null)
            {
                throw new ArgumentNullException("cancelCallback");
            }

            // Check whether at least one OneDrive file is on the list and make sure that this is not the
            // case before creating the project. Creation of final template can fail even if target settings
            // analysis and estimation with all the items before has successed
            if (Items.Any(item =>
            {
                // Items whose Uri has no existing local file are treated as online. Any exception
                // here, for instance from reading LocalPath, is traced and also counts as online.
                try
                {
                    var itemLocation = item.Uri.LocalPath;
                    if (System.IO.File.Exists(itemLocation))
                    {
                        return OneDriveHelper.IsOffline(new FileInfo(itemLocation));
                    }
                }
                catch (Exception ee)
                {
                    Trace.TraceWarning(ee.Message);
                }

                return false;
            }))
            {
                // An offline file makes the method return null without an exception, the same
                // result as a cancel.
                return null;
            }

            try
            {
                // The COM project is released on every cancel path below before null is returned.
                AEProject project = new AEProjectClass();
                var analyzeFailedList = new List<string>();

                // Do TargetSettings
                var targetSettingsProject = new TargetSettingsProject(publishSettings.Project, publishSettings.TVFormat);
                // Routes messages from target settings into trace output. The finally block below
                // removes this handler again before disposal.
                targetSettingsProject.ReceiveMessage += targetSettingsProject_ReceiveMessage;
                targetSettingsProjectRef = new WeakReference(targetSettingsProject);
                try
                {
                    project.ProjectSetting = targetSettingsProject.ProjectSettings;
                    foreach (var item in Items)
                    {
                        try
                        {
                            // Cancellation is polled before and after each task is created,
                            // because creating a task with analysis can take a while.
                            if (cancelCallback())
                            {
                                if (Marshal.IsComObject(project)) Marshal.ReleaseComObject(project);
                                return null;
                            }

                            // Exceptions from creating the task other than AnalyzeException reach
                            // the outer catch, which traces them and returns null.
                            var task = CreateTargetSettingsTask(targetSettingsProject, item, analyzeTargetSettings);

                            if (cancelCallback())
                            {
                                if (Marshal.IsComObject(project)) Marshal.ReleaseComObject(project);
                                return null;
                            }

                            // After the first failure no more titles are built. Later items still
                            // get their tasks, and their analysis, so one exception can list every
                            // failing file.
                            if (analyzeFailedList.Count == 0)
                            {
                                try
                                {
                                   var title = item.CreateTitle(task.Settings, publishSettings.TVFormat);

                                    // Inserting at ItemsCount appends the title, so the titles
                                    // follow the order of Items.
                                    project.TitleSet.AddItem(project.TitleSet.ItemsCount, title);
                                    Trace.TraceInformation("task.Settings.AspectRatio of {0} = {1}:{2}",
                                        title.Name, task.Settings.AspectRatio.picAspectRatioX, task.Settings.AspectRatio.picAspectRatioY);
                                }
                                catch (ArgumentException ae)
                                {
                                    Trace.TraceInformation(string.Format(CultureInfo.CurrentCulture,
                                                "Failed to create AETitle (handled): {0}", ae.Message));
                                    // An ArgumentException counts the item's files as failed only
                                    // when analysis is on. Without analysis the item is skipped
                                    // and the project is built without its title.
                                    if (analyzeTargetSettings)
                                    {
                                        analyzeFailedList.AddRange(item.FileEntries.Select(file => file.Path).ToList());
                                    }
                                }
                                catch (Exception ee)
                                {
                                    // Any other failure while building a title is traced, and the
                                    // item is left out without being reported as failed.
                                    MHStackTrace.Instance.Trace(ee);
                                }
                            }
                        }
                        catch (AnalyzeException ae)
                        {
                            // Entries with status ELLEMEX_FST_UNSUPPORTED are dropped, so only the
                            // remaining entries' paths end up in the CreateProjectException.
                            var analyzeFailed = ae.Files.Where(entry => ELLEMEX_FILE_STATUS.ELLEMEX_FST_UNSUPPORTED != entry.Status);
                            analyzeFailedList.AddRange(analyzeFailed.Select(file => file.Path).ToList());
                        }
                    }

                    // The template and target settings are applied only when every item succeeded.
                    if (analyzeFailedList.Count == 0)
                    {
                        if (cancelCallback())
                        {
                            if (Marshal.IsComObject(project)) Marshal.ReleaseComObject(project);
                            return null;
                        }

                        // An empty label means no slideshow theme, and the ids from the publish
                        // settings stay as they are.
                        var label = SelectTemplateLabelFrom(Items);
                        // Read from the target-settings project after all tasks were created and
                        // before it is disposed in the finally block.
                        var aspectRatio = targetSettingsProject.PreferredAspectRatio;
                        var menuTemplate = SelectMenuTemplate(publishSettings, aspectRatio, label);
                        aspectRatio = menuTemplate.AspectRatio; // can be different: HD is only 16x9

                        // An empty guid means no menu template was found. The project is then
                        // returned with its titles but without a menu template or applied target
                        // settings.
                        if (menuTemplate.Id.guid != Guid.Empty)
                        {
                            // Do acme
                            IAEParser pParser = new AEParserClass();
                            this.templateManager.ApplyMenuTemplate(menuTemplate.Id, project, pParser);

                            // Runs after ApplyMenuTemplate so that the template's menus are
                            // already in the project when their theme text is cleared.
                            RemoveTemplateTheme(ref project);

                            // Must run inside this try block, because the finally below disposes
                            // targetSettingsProject.
                            project.ApplyTargetSettings(aspectRatio.ToTargetSettings(), targetSettingsProject);
                        }
                        else
                        {
                            Trace.TraceWarning("menuTemplateId was empty");
                        }
                    }
                }
                finally
                {
                    // Runs on every exit from the block, including the cancel returns and
                    // exceptions.
                    targetSettingsProject.ReceiveMessage -= targetSettingsProject_ReceiveMessage;
                    targetSettingsProject.Dispose();
                }

                // Thrown after the target-settings project is disposed and the COM project is
                // released. The exception carries the collected paths in Files.
                if (analyzeFailedList.Count > 0)
                {
                    if (Marshal.IsComObject(project)) Marshal.ReleaseComObject(project);
                    throw new CreateProjectException("Analyze failed for 1 or more files", analyzeFailedList);
                }

                if (cancelCallback())
                {
                    if (Marshal.IsComObject(project)) Marshal.ReleaseComObject(project);
                    return null;
                }

                return project;
            }
            catch (CreateProjectException)
            {
                // Rethrown so the general catch below does not turn the failure report into a null
                // result.
                throw;
            }
            catch (Exception ee)
            {
                // Any other failure is traced and the method returns null.
                MHStackTrace.Instance.Trace(ee);
            }

            return null;
        }
		
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string GetTemplateTheme(string template, string menu)
        {
            // Returns the text of the first content element found under
            // menu/foreground/text/content in the template XML at the given path. It returns null
            // when there is no such element or when loading fails.
            string themeName = null;

            try
            {
                IEnumerable<XElement> themeContent = XDocument.Load(template).Descendants(menu).Descendants("foreground").Descendants("text")
                                                     .Descendants("content");
                if (themeContent.ElementAtOrDefault(0) != null)
                {
                    themeName = themeContent.ElementAtOrDefault(0).Value;
                }
            }
            catch(Exception ee)
            {
                MHStackTrace.Instance.Trace(ee);
                themeName = null;
            }
            return themeName;
        }

        private void RemoveTemplateTheme(ref AEProject project)
        {
            // Both menu types are looked up in the same template file.
            var themeNameOnMainMenu = GetTemplateTheme(project.TemplateName, "title-menu");
            var themeNameOnChapterMenu = GetTemplateTheme(project.TemplateName, "chapter-menu");

            // A null result for both menus means the template has no theme text where it is
            // expected. The assert is skipped while the scanner is aborting, since the lookup can
            // fail then.
            if (themeNameOnMainMenu == null && themeNameOnChapterMenu == null)
            {
                // It seems that the template is not supported/as we are expecting anymore. 
                // Verify that we are not aborting...
                if (!templateScanner.IsAborting)
                {
                    System.Diagnostics.Trace.Assert(false, "The XML template couldn’t be parsed; probably the template format has been changed");
                }
                return;
            }

            var itemCount = project.MenuSet.ItemsCount;
            for (uint itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                // Only menus are scanned, and within them only true text elements whose Name
                // equals either theme name are blanked.
                if (project.MenuSet.GetItem(itemIndex) is IAEMenu menu)
                {
                    var menuItemCount = menu.ItemsCount;
                    uint replacedCount = 0;
                    for (uint menuItemIndex = 0; menuItemIndex < menuItemCount; menuItemIndex++)
                    {
                        if (menu.GetItem(menuItemIndex) is IAETextElement textElement && _AEObjectClass.AE_OBJC_TEXT_ELEMENT == textElement.Class)
                        {
                            if (themeNameOnMainMenu == textElement.Name || themeNameOnChapterMenu == textElement.Name)
                            {
                                // Replace the theme name with an empty text element
                                textElement.Name = null;
                                replacedCount++;
                            }
                        }
                    }

                    // Each menu is expected to hold at most one theme-name text element; more than
                    // one trips the assert.
                    System.Diagnostics.Trace.Assert(replacedCount <= 1, "Only one replacement is expected! The menu template is changed and the function has to be redesigned");
                }
            }
        }

        #endregion

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static TargetSettingsTask CreateTargetSettingsTask(TargetSettingsProject project, PublishDataItem item, bool analyze)
        {
            // Without analysis the task comes from CreateTask and is not tied to the item. With
            // analysis it is appended for the item and analysed, which can throw out of this
            // method.
            TargetSettingsTask task;

            if (analyze)
            {
                task = project.AppendTask(item);
                task.Analyze();
            }
            else
            {
                task = project.CreateTask();
            }

            // We need this "hack" to parse video metadata to get bitrate for video sequence and limit it to .DVD recommended values
            // NOTE: This can be removed ONLY after target settings start working correctly.
            if (project.ProjectSettings.Project == ELLEMEX_PROJECT.ELLEMEX_PROJ_DVD)
            {
                if (item is PublishDataItemVideo)
                {
                    try
                    {
                        // The order of the keys matters: index 0 is read as the bitrate, and the
                        // last index as the stream's subtype.
                        var keys = new List<IPropertyKey>();

                        keys.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.VideoBitrate)); // metadata key for bitrate
                        keys.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.MediaSubItemFileExtension)); // metadata key for checking subtype to be VIDEO

                        var gmmdItem = new GenericMediaItem(item.Uri);
                        var mediaPath = new MediaPath(item.Uri, false);
                        // GmdsUpdate.Never, combined with the file's modification time, asks only
                        // for metadata that is already stored.
                        var metadata = GlobalMetadataProvider.GetMetadata(mediaPath, keys, gmmdItem.FileModificationTime, GmdsUpdate.Never);

                        if (metadata != null)
                        {
                            IPropertyContainer streamMetadata = null;
                            var subType = "VIDEO";
                            // Stops at the first stream whose subtype is VIDEO, ignoring case.
                            // Because streamMetadata is reset after each mismatch, it stays
                            // non-null only when such a stream was found.
                            for (int streamIndex = 0; streamIndex < metadata.StreamCount; streamIndex++)
                            {
                                // search for the video sequence (most properly, the first "sub-metadata" of type VIDEO
                                streamMetadata = metadata.GetStreamMetadata(streamIndex);
                                var streamSubType = streamMetadata.TryGetObject(keys[keys.Count - 1]) as string;
                                if (subType.Equals(streamSubType, StringComparison.OrdinalIgnoreCase))
                                {
                                    break;
                                }
                                streamMetadata = null;
                            }
                            if (streamMetadata != null)
                            {
                                // check the bitrate value
                                var bitrate = streamMetadata.TryGetObject(keys[0]) as int?;
                                // Metadata can only raise the bitrate here, never lower it. A
                                // missing or non-int value leaves the task as it is.
                                if (bitrate.HasValue && bitrate.Value > task.VideoBitrate)
                                {
                                    task.VideoBitrate = bitrate.Value;
                                }
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        // Metadata failures are traced and the task keeps its own bitrate, which
                        // the cap below still applies to.
                        MHStackTrace.Instance.Trace(ee);
                    }
                }

                // apply normal bitrate limit for DVD
                if (task.VideoBitrate > TargetSettingsProject.DefaultVideoBitrateForDvd)
                {
                    task.VideoBitrate = TargetSettingsProject.DefaultVideoBitrateForDvd;
                }
            }

            return task;
        }

        private PublishMenuTemplate SelectMenuTemplate(PublishSettings settings, TLAspectRatio aspectRatio,
            string templateLabel)
        {
            var con = new PublishMenuTemplate();
            // The ids from the settings are passed by ref, so the label's template info can
            // override them before one of them is picked.
            var menuTemplateIds = settings.MenuTemplateIds;
            var project = settings.Project;

            UpdateMenuTemplateIds(templateLabel, ref menuTemplateIds);

            // HD projects always get the 16x9 HD id and a 16x9 aspect ratio. SD projects use the
            // 16x9 SD id for 16x9, and the 4x3 id for any other ratio.
            if (project.IsHD())
            {
                con.Id = menuTemplateIds.Id16By9HD;
                con.AspectRatio = TLAspectRatio.TL_AR_16_x_9;
            }
            else
            {
                con.Id = aspectRatio == TLAspectRatio.TL_AR_16_x_9
                             ? menuTemplateIds.Id16By9SD
                             : menuTemplateIds.Id4By3SD;
                con.AspectRatio = aspectRatio;
            }

            return con;
        }

        /// <summary>
        /// Conditional("DEBUG") drops calls to this method from builds without DEBUG. It logs each
        /// of the three ids that matches, so more than one line appears when the ids coincide.
        /// </summary>
        [Conditional("DEBUG")]
        private static void TraceOutput(PublishMenuTemplate menuTemplate, PublishMenuTemplateIds menuTemplateIds)
        {
            if (GuidPlusEqual(menuTemplate.Id, menuTemplateIds.Id16By9HD))
            {
                Trace.TraceInformation("MenuTemplate (HD 16x9) is {0}", menuTemplate.Id.ToString());
            }
            if (GuidPlusEqual(menuTemplate.Id, menuTemplateIds.Id16By9SD))
            {
                Trace.TraceInformation("MenuTemplate (SD 16x9) is {0}", menuTemplate.Id.ToString());
            }
            if (GuidPlusEqual(menuTemplate.Id, menuTemplateIds.Id4By3SD))
            {
                Trace.TraceInformation("MenuTemplate (SD 4x3) is {0}", menuTemplate.Id.ToString());
            }
        }

        /// <summary>
        /// Ids match only when the guids are equal and the first 8 variantKey entries are equal.
        /// For example, the same guid with a different variantKey[3] is not equal.
        /// </summary>
        private static bool GuidPlusEqual(_ACMEGUIDplusVariant g1, _ACMEGUIDplusVariant g2)
        {
            var result = true;
            if (g1.guid == g2.guid)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (g1.variantKey[i] != g2.variantKey[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void UpdateMenuTemplateIds(string templateLabel, ref PublishMenuTemplateIds menuTemplateIds)
        {
            try
            {
                // An empty label or unknown template info leaves all ids unchanged. Each menu
                // template info that is null keeps its id from the settings.
                if (!string.IsNullOrEmpty(templateLabel))
                {
                    var templateInfo = this.templateManager.GetMovieWizardTemplateInfo(templateLabel);
                    if (templateInfo != null)
                    {
                        if (templateInfo.MenuTemplateInfo16By9HD != null)
                        {
                            menuTemplateIds.Id16By9HD = templateInfo.MenuTemplateInfo16By9HD.GuidPlus;
                        }

                        if (templateInfo.MenuTemplateInfo16By9SD != null)
                        {
                            menuTemplateIds.Id16By9SD = templateInfo.MenuTemplateInfo16By9SD.GuidPlus;
                        }

                        if (templateInfo.MenuTemplateInfo4By3SD != null)
                        {
                            menuTemplateIds.Id4By3SD = templateInfo.MenuTemplateInfo4By3SD.GuidPlus;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Ids assigned before an exception keep their new values. The failure itself is
                // only traced.
                MHStackTrace.Instance.Trace(ee);
            }
        }

        /// <summary>
        /// Find out if we have a slideshow with user chosen theme. If both user chosen and recommended
        /// theme are chosen for slideshows first one is taken for the whole menu layer
        /// </summary>
        /// <param name="itemsSet">The list of items in publish items list</param>
        /// <returns>string value with theme label found or empty string</returns>
        private static string SelectTemplateLabelFrom(IEnumerable<PublishDataItem> itemsSet)
        {
            // Slideshows are checked in list order, and the first one whose theme has a non-empty
            // label decides the label for the whole menu layer.
            var slideShows = itemsSet.OfType<PublishDataItemSlideshow>();
            var themeSlide = slideShows.Where(slideshow => null != slideshow.Theme && !String.IsNullOrEmpty(slideshow.Theme.TemplateLabel));

            if (themeSlide.Any()) return themeSlide.First().Theme.TemplateLabel;

            return String.Empty;
        }

        #region Trace

        private static void targetSettingsProject_ReceiveMessage(object sender, ReceiveMessageEventArgs e)
        {
            // Info, warning and error messages go to the matching trace level, and other message
            // types are dropped.
            switch (e.MessageType)
            {
                case APP_MESSAGE_TYPE.APP_MSGTYPE_INFO:
                    Trace.TraceInformation("TargetSettings: {0}", e.Message);
                    break;
                case APP_MESSAGE_TYPE.APP_MSGTYPE_WARNING:
                    Trace.TraceWarning("TargetSettings: {0}", e.Message);
                    break;
                case APP_MESSAGE_TYPE.APP_MSGTYPE_ERROR:
                    Trace.TraceError("TargetSettings: {0}", e.Message);
                    break;
            }
        }

        #endregion

        public void CancelEstimation()
        {
            // CancelEstimation is forwarded only while the last project created by CreateProject
            // has not been collected. It does nothing before the first call.
            if (targetSettingsProjectRef != null && targetSettingsProjectRef.IsAlive)
            {
                var targetSettingsProject = targetSettingsProjectRef.Target as TargetSettingsProject;

                // The target can be collected between the IsAlive check and reading Target, and
                // that case is reported through Trace.Fail.
                if (targetSettingsProject == null)
                {
                    System.Diagnostics.Trace.Fail("Bad reference to TargetSettingsProject");
                    return;
                }

                targetSettingsProject.CancelEstimation();
            }
        }
    }
}
