/*
 * Turns the menu and transition sets of an authoring project into typed lists. It also gives each
 * menu, each transition and the intro video a task setting with a chosen aspect ratio, and writes
 * title settings to the trace in debug builds. ApplyTargetSettings walks the project through the
 * two ToList overloads and calls CreateTask once for every element it configures. TraceContent
 * reads the project and changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Extension methods for authoring.
    /// </summary>
    public static class AuthoringExtensions
    {
        /// <summary>
        /// To the list.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns>The list of items of the set.</returns>
        /// <exception cref="ArgumentNullException"><c>set</c> is <c>null</c>.</exception>
        public static IList<NAE.IAEMenu> ToList(this NAE.IAEMenuSet set)
        {
            if (set == null)
            {
                throw new ArgumentNullException("set");
            }

            List<NAE.IAEMenu> list = new List<NAE.IAEMenu>();

            // The index is a uint to match ItemsCount, and an empty set gives an empty list. Items
            // that are not menus are left out, so a set of 3 items with one non-menu gives a list
            // of 2.
            for (uint i = 0; i < set.ItemsCount; i++)
            {
                // The as cast yields null for an item of another type instead of throwing, and the
                // check below skips that item.
                NAE.IAEMenu menu = set.GetItem(i) as NAE.IAEMenu;

                if (menu != null)
                {
                    list.Add(menu);
                }
            }

            return list;
        }

        /// <summary>
        /// To the list.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns>The list of items of the set.</returns>
        /// <exception cref="ArgumentNullException"><c>set</c> is <c>null</c>.</exception>
        public static IList<NAE.IAETransition> ToList(this NAE.IAETransitionSet set)
        {
            if (set == null)
            {
                throw new ArgumentNullException("set");
            }

            List<NAE.IAETransition> list = new List<NAE.IAETransition>();

            // Same filtering as the menu overload: items that are not transitions are skipped, so
            // the list can be shorter than ItemsCount.
            for (uint i = 0; i < set.ItemsCount; i++)
            {
                NAE.IAETransition transition = set.GetItem(i) as NAE.IAETransition;

                if (transition != null)
                {
                    list.Add(transition);
                }
            }

            return list;
        }

        /// <summary>
        /// Menus are handled first, then transitions, then the intro video if there is one. The
        /// aspectRatio argument is not null-checked here.
        /// </summary>
        internal static void ApplyTargetSettings(this NAE.IAEProject project, NeTargetSettingsLib.AspectRatio aspectRatio, TargetSettingsProject targetSettingsProject)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (targetSettingsProject == null)
            {
                throw new ArgumentNullException("targetSettingsProject");
            }

            foreach (NAE.IAEMenu menu in project.MenuSet.ToList())
            {
                NeTargetSettingsLib.ITaskSettings taskSettings = targetSettingsProject.CreateTask().Settings;

                // The aspect ratio is only written when the new task's value differs from the
                // requested one, otherwise the created value is kept as is.
                if (!taskSettings.AspectRatio.IsEqual(aspectRatio))
                {
                    taskSettings.AspectRatio = aspectRatio;
                }

                menu.TaskSetting = taskSettings;
            }

            foreach (NAE.IAETransition transition in project.TransitionSet.ToList())
            {
                NeTargetSettingsLib.ITaskSettings taskSettings = targetSettingsProject.CreateTask().Settings;

                if (!taskSettings.AspectRatio.IsEqual(aspectRatio))
                {
                    taskSettings.AspectRatio = aspectRatio;
                }

                transition.TaskSetting = taskSettings;
            }

            // This is a direct cast, so a non-null IntroVideo of another type throws
            // InvalidCastException, while a null one is passed through and skipped below.
            NAE.IAEIntroVideo introVideo = (NAE.IAEIntroVideo)project.IntroVideo;

            if (introVideo != null)
            {
                NeTargetSettingsLib.ITaskSettings taskSettings = targetSettingsProject.CreateTask().Settings;

                if (!taskSettings.AspectRatio.IsEqual(aspectRatio))
                {
                    taskSettings.AspectRatio = aspectRatio;
                }

                introVideo.TaskSetting = taskSettings;
            }
        }

        /// <summary>
        /// With Conditional DEBUG, calls to this method are left out of any caller compiled without
        /// the DEBUG symbol.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [Conditional("DEBUG")]
        public static void TraceContent(this NAE.IAEProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            Trace.TraceInformation("AEProject.ProjectSetting: {0} {1}", project.ProjectSetting.Project, project.ProjectSetting.TvFormat);
            Trace.TraceInformation("AEProject.ItemsCount: {0}", project.TitleSet.ItemsCount);

            // TitleSet.ItemsCount is read again on every pass, and items that are not titles are
            // skipped without output.
            for (uint itemIdx = 0; itemIdx < project.TitleSet.ItemsCount; itemIdx++)
            {
                NAE.IAETitle title = project.TitleSet.GetItem(itemIdx) as NAE.IAETitle;

                if (title != null)
                {
                    // ELLEMEX-86562: Randomly 'IAETitle.get_TaskSetting' fail with an unknown error in int __stdcall CNeTargetSettingsCom::get_Setting(struct NeTargetSettingsLib::_Settings obj,struct NeTargetSettingsLib::ITaskSettings * * retSetting)
                    //             This can not be reproduced by manual tests with rendering to MNV or j2k. It is unclear why this happens.
                    //             Test here time fails might result in a full project failure which seems to be less probable than single failures as described in Jira.
                    try
                    {
                        Trace.TraceInformation("AETitle.Item: {0}", itemIdx);
                        Trace.TraceInformation("AETitle.Name: {0}", title.Name);
                        Trace.TraceInformation("AETitle.TaskSetting.AspectRatio: {0}:{1}", title.TaskSetting.AspectRatio.picAspectRatioX, title.TaskSetting.AspectRatio.picAspectRatioY);
                        Trace.TraceInformation("AETitle.TaskSetting.VideoResolution: {0}x{1}", title.TaskSetting.VideoResolution.width, title.TaskSetting.VideoResolution.height);
                        Trace.TraceInformation("AETitle.TaskSetting.VideoBitrate: {0}", title.TaskSetting.VideoBitrate);
                    }
                    catch (Exception ex)
                    {
                        // Catching per title logs the failure through MHStackTrace and goes on
                        // with the next title, so one bad title does not end the trace.
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
        }
    }
}
