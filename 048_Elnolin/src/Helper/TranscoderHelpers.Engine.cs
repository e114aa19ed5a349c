/*
 * Static wrappers around the engine's INMTranscoder: each call finds an option object by its name
 * string, on the transcoder itself, on one child item of its root configurator, or on its progress
 * object, then sets or reads it. AddTimeline returns the index of the item it added, and the
 * per-item setters turn that index into the child item's id through GetItemOptions. An option the
 * engine does not expose, or a null argument, makes a setter do nothing; only AddTimeline throws,
 * when the transcoder takes no timelines. Progress and error code fall back to 0 and NMTEC_NoError
 * when the engine gives no progress object.
 */
using System;
using System.IO;
using Elnolin.DataModel;
using NMTTranscoderLib;

namespace Elnolin.Helper
{
    /// <summary>
    /// The calls <see cref="MyTranscoder"/> makes on the engine's transcoder: its items (one per timeline), their
    /// output file names and profiles, the target folder, and the progress and error code of a run.
    /// </summary>
    public static class TranscoderHelpers
    {
        /// <summary>
        /// Names the engine's option objects are looked up by; they are passed to GetOption and
        /// IsOptionSupported as they stand.
        /// </summary>
        private const string OutputFileNameOption = "NMT.Option.SetOutputFileName..{9A3EF1F8-2EE8-4217-A8F4-DF89A4F4D26A}";
        private const string GenericProfileOption = "NMT.Option.GenericProfile..{0C4FC8A3-7271-4791-99D7-197377058D9D}";
        private const string ErrorCodeOption = "NMT.Option.ErrorCode";
        private const string NeeEffectsBasePathOption = "NMT.Option.NeeEffectsBasePath";

        /// <summary>
        /// Type names handed to NMProfileFactoryGenericClass.CreateProfileByType by the three
        /// profile factories below.
        /// </summary>
        private const string EllemexDigitalProfileType = "NMT.ProfileType.EllemexDigital.Generic..{3A1C53C4-A946-4218-939F-B744F03318F3}";
        private const string WindowsMediaProfileType = "NMT.ProfileType.WindowsMedia.Generic..{C541A5C6-985F-4266-8D6B-BDD107D24900}";
        private const string Mpeg2ProfileType = "NMT.ProfileType.Video.MPEG..{8A09E08B-3357-4107-96EE-31A8418A33F6}";

        /// <summary>
        /// Points the engine at the editing effects (a folder below the program's folder), where it takes that option.
        /// </summary>
        public static void SetNeeEffectsBasePath(INMTranscoder transcoder, string relativePath)
        {
            var options = transcoder.GetTranscoderOptions();
            // Without the option the engine keeps its own effects path, and the call returns
            // without error.
            if (options == null || !options.IsOptionSupported(NeeEffectsBasePathOption))
            {
                return;
            }

            // Each "//" becomes a backslash before joining, so "Effects//Nee" gives "Effects\Nee"
            // below the AppDomain base directory.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath.Replace("//", "\\"));
            (options.GetOption(NeeEffectsBasePathOption) as INMTranscoderOptionTargetFolder)?.SetTargetFolder(folder);
        }

        /// <summary>
        /// Adds the timeline as a new item of the transcoder and returns the item's index.
        /// </summary>
        public static int AddTimeline(INMTranscoder transcoder, NEE.INeTimeline timeline)
        {
            var configurator = transcoder as INMTranscoderConfiguratorTimeline;
            if (configurator == null)
            {
                throw new NotSupportedException("The transcoder takes no timelines.");
            }

            configurator.AddTimeline(timeline);
            // The new item is taken to be the last child: with two items before, the count becomes
            // 3 and index 2 is returned.
            return transcoder.GetRootItemConfigurator().GetChildItemCount() - 1;
        }

        public static void SetOutputFileName(INMTranscoder transcoder, int index, string fileName)
        {
            // A null name leaves the item's output name untouched.
            if (fileName == null)
            {
                return;
            }

            (GetItemOptions(transcoder, index).GetOption(OutputFileNameOption) as INMTranscoderOptionSetOutputFileName)?.SetFileName(fileName, false);
        }

        public static void SetGenericProfile(INMTranscoder transcoder, int index, INMTranscoderProfileGeneric profile)
        {
            if (profile == null)
            {
                return;
            }

            var option = GetItemOptions(transcoder, index).GetOption(GenericProfileOption) as INMTranscoderOptionGenericProfile;
            // Set only when the item exposes the generic-profile option; otherwise the profile is
            // dropped without error.
            if (option != null)
            {
                option.Profile = profile;
            }
        }

        public static void SetTargetFolder(INMTranscoder transcoder, string folder)
        {
            // A null folder, or a transcoder without the target-folder interface, leaves the
            // target folder as it is.
            if (folder != null)
            {
                (transcoder as INMTranscoderOptionTargetFolder)?.SetTargetFolder(folder);
            }
        }

        /// <summary>
        /// The share of the run done (0 to 1).
        /// </summary>
        public static double GetProgress(INMTranscoder transcoder)
        {
            var progress = transcoder.GetTranscoderProgress();
            // With no progress object this reads 0, which the caller's remaining-time estimate
            // treats as not yet started.
            return progress != null ? progress.GetProgress() : 0;
        }

        public static NMT_ErrorCode GetErrorCode(INMTranscoder transcoder)
        {
            var progress = transcoder.GetTranscoderProgress();
            // A missing progress object, options object or error-code option all give
            // NMTEC_NoError.
            var option = progress?.GetProgressOptions()?.GetOption(ErrorCodeOption) as INMTranscoderOptionErrorCode;
            return option != null ? option.GetErrorCode() : NMT_ErrorCode.NMTEC_NoError;
        }

        public static INMTranscoderProfileGeneric CreateWmvProfile(TimelineVideoFormat timelineVideoFormat)
        {
            return new NMProfileFactoryGenericClass().CreateProfileByType(WindowsMediaProfileType);
        }

        /// <summary>
        /// The maker's generic profile, which writes AVC (in MP4 or MKV), MPEG-4 and AVI files.
        /// </summary>
        public static INMTranscoderProfileGeneric CreateEllemexDigitalProfile(TranscoderTargetFormat targetFormat, TimelineVideoFormat timelineVideoFormat, bool hardwareAcceleration)
        {
            return new NMProfileFactoryGenericClass().CreateProfileByType(EllemexDigitalProfileType);
        }

        public static INMTranscoderProfileGeneric CreateMpeg2Profile(TimelineVideoFormat timelineVideoFormat)
        {
            return new NMProfileFactoryGenericClass().CreateProfileByType(Mpeg2ProfileType);
        }

        private static INMTranscoderOptions GetItemOptions(INMTranscoder transcoder, int index)
        {
            var root = transcoder.GetRootItemConfigurator();
            // The index picks the root's child id, and that id picks the child configurator whose
            // options are returned.
            return root.GetChildItemConfigurator(root.GetChildItemId(index)).GetItemOptions();
        }
    }
}
