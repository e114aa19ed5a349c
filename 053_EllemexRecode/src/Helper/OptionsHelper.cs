/*
 * Extension methods that read or write single settings on an INMTranscoderOptions set. Most look
 * up an option object by its exact string ID, cast it with as to the matching interface, make one
 * call on it, then release the runtime wrapper when it is a COM object. Some methods call
 * GetOption directly, while others first scan the supported IDs themselves or through
 * GetSafeOption. When the option is missing or of another type, setters do nothing and getters
 * fall back to false, 0, -1, NMT_ERROR_NONE or an empty string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.CommonContracts.Mpo;
using Ellemex.Framework.GlobalThumbnailProvider;
using Ellemex.Recode.Properties;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper
{
    public static class OptionsHelper
    {
        /// <summary>
        /// These IDs are compared character for character with the IDs the options set reports, so
        /// their text must match the engine's exactly. The error-code and estimated-size IDs carry
        /// no braced suffix.
        /// </summary>
        private const string NMT_OPTION_USEITEM = "NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}";
        private const string NMT_OPTION_GENERIC_PROFILE = "NMT.Option.GenericProfile..{0C4FC8A3-7271-4791-99D7-197377058D9D}";
        private const string NMT_OPTION_FILENAME = "NMT.Option.SetOutputFileName..{9A3EF1F8-2EE8-4217-A8F4-DF89A4F4D26A}";
        private const string NMT_OPTION_SPLITEBYCHAPTER = "NMT.Option.SpliteByChapter..{88965D6C-129D-4EDB-BA7F-03300A35989C}";
        private const string NMT_OPTION_RANGE = "NMT.Option.Range..{90A21290-3F23-4786-A246-3D4C8E64AB30}";
        private const string NMT_OPTION_CALLBACK_REGISTRY = "NMT.Option.CallbackRegistry..{14D14527-AE75-4DC2-ABC0-08B0FAC0DED7}";
        private const string NMT_OPTION_SUBTITILE = "NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}";
        private const string NMT_OPTION_VIDEANALYSIS = "NMT.Option.VideoAnalysisResult..{E4D4EFB9-5831-45FF-B2FD-EE109CD8572D}";
        private const string NMT_OPTION_AUDIO_ONLY = "NMT.Option.Audio.Only..{17DCF920-C6D3-458B-8DDC-61B5DD73B293}";
        private const string NMT_OPTION_SET_ORDER = "NMT.Option.SetOrder..{06AE771C-C052-47F4-A437-2A2BF92359DA}";
        private const string NMT_OPTION_WATERMARK = "NMT.Option.Watermark..{C6D06343-CA24-4817-A7F5-B688CCBC4A5F}";
        private const string NMT_OPTION_CROP = "NMT.Option.Crop..{7CC64DC8-AA47-4825-9231-72CAD6B82E2A}";
        private const string NMT_OPTION_ERROR_CODE = "NMT.Option.ErrorCode";
        private const string NMT_OPTION_ESTIMATED_SIZE = "NMT.Option.EstimatedSize";
        private const string NMT_OPTION_XMP_METADATA = "NMT.Option.XMPMetaData..{831EC07E-6BB1-45C5-B11B-1A67C7512F39}";

        /// <summary>
        /// Only transcode when enabled. By default, the transcoder does never prevent itself from being chosen for a profile.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="use"></param>
        public static void SetUseItem(this INMTranscoderOptions options, bool use)
        {
            var option = options.GetOption(NMT_OPTION_USEITEM) as INMTranscoderOptionUseItem;
            if (option != null)
            {
                // The bool maps onto the engine's two-state enum. Only ENABLED reads back as true
                // in GetUseItem.
                option.SetUseItem(use ? NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_ENABLED : NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_DISABLED);
                // Releasing here drops the runtime wrapper's reference now instead of at garbage
                // collection. The IsComObject check keeps ReleaseComObject, which throws for
                // non-COM objects, away from managed implementations.
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static bool GetUseItem(this INMTranscoderOptions options)
        {
            // Stays false when the options set has no use-item option.
            bool use = false;
            var option = options.GetOption(NMT_OPTION_USEITEM) as INMTranscoderOptionUseItem;
            if (option != null)
            {
                use = (option.GetUseItem() == NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_ENABLED);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
            return use;
        }

        public static void SetGenericProfile(this INMTranscoderOptions options, INMTranscoderProfileGeneric profile)
        {
            var option = options.GetOption(NMT_OPTION_GENERIC_PROFILE) as INMTranscoderOptionGenericProfile;
            if (option != null)
            {
                // Only the option wrapper is released here; the profile object passed in is not.
                option.Profile = profile;
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        /// <summary>
        /// The bytes the item's output will take; 0 when the engine can't tell.
        /// </summary>
        public static long GetEstimatedSize(this INMTranscoderOptions options)
        {
            long size = 0;
            // GetSafeOption returns null for a null options set or an unsupported ID, and both
            // cases end in the 0 fallback.
            var option = options.GetSafeOption<INMTranscoderOptionEstimatedSize>(NMT_OPTION_ESTIMATED_SIZE);
            if (option != null)
            {
                size = option.GetEstimatedSize();
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
            return size;
        }

        /// <summary>
        /// Why the transcode of a progress failed; NMT_ERROR_NONE when the engine tells nothing.
        /// </summary>
        public static NMT_ErrorCode GetErrorCode(this INMTranscoderOptions options)
        {
            NMT_ErrorCode code = NMT_ErrorCode.NMT_ERROR_NONE;
            // A null options set or an unsupported ID both yield NMT_ERROR_NONE through
            // GetSafeOption.
            var option = options.GetSafeOption<INMTranscoderOptionErrorCode>(NMT_OPTION_ERROR_CODE);
            if (option != null)
            {
                code = option.GetErrorCode();
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
            return code;
        }

        /// <summary>
        /// The name is taken as given (the engine adds no extension).
        /// </summary>
        public static void SetOutputFileName(this INMTranscoderOptions options, string fileName)
        {
            options.SetOutputFileName(fileName, false);
        }

        public static void SetOutputFileName(this INMTranscoderOptions options, string fileName, bool bAutoExtend)
        {
			  var option = options.GetOption(NMT_OPTION_FILENAME) as INMTranscoderOptionSetOutputFileName;
			  if (option != null)
			  {
				 // bAutoExtend is passed straight through; the one-argument overload always sends
				 // false.
				 option.SetFileName(fileName,bAutoExtend);
				 if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
			  }
        }

        public static void SetSpliteByChapter(this INMTranscoderOptions options, bool isSpliteByChapter)
        {
            // Goes through GetSafeOption, so unlike SetUseItem this tolerates a null options set.
            var option = options.GetSafeOption<INMTranscoderOptionSpliteByChapter>(NMT_OPTION_SPLITEBYCHAPTER);
            if (option != null)
            {
                option.SetSpliteByChapter(isSpliteByChapter ? NMT_OPTION_SPLITEBYCHAPTER_STATE.NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_ENABLED : NMT_OPTION_SPLITEBYCHAPTER_STATE.NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_DISABLED);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static bool GetSpliteByChapter(this INMTranscoderOptions options)
        {
            // Starts at DISABLED so that a missing option reads as false.
            NMT_OPTION_SPLITEBYCHAPTER_STATE state = NMT_OPTION_SPLITEBYCHAPTER_STATE.NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_DISABLED;

            var option = options.GetSafeOption<INMTranscoderOptionSpliteByChapter>(NMT_OPTION_SPLITEBYCHAPTER);
            if (option != null)
            {
                state = option.GetSpliteByChapter();
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
            return state == NMT_OPTION_SPLITEBYCHAPTER_STATE.NMT_OPTION_TYPE_SPLITEBYCHAPTER_STATE_ENABLED;
        }

        public static void SetRange(this INMTranscoderOptions options, long startRange, long endRange)
        {
            var option = options.GetOption(NMT_OPTION_RANGE) as INMTranscoderOptionRange;
            if (option != null)
            {
                option.SetRange(startRange, endRange);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static void GetRange(this INMTranscoderOptions options, ref long startRange, ref long endRange)
        {
            // With no range option, startRange and endRange keep the values the caller passed in,
            // which then act as the fallback.
            var option = options.GetOption(NMT_OPTION_RANGE) as INMTranscoderOptionRange;
            if (option != null)
            {
                option.GetRange(out startRange, out endRange);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static int RegisterForCallbackRegistry(this INMTranscoderOptions options, object callbackFunc)
        {
			// Returns -1 when the registry option is unsupported or not of the expected interface.
			// Otherwise the engine's id is returned as is.
			if (options.IsOptionSupported(NMT_OPTION_CALLBACK_REGISTRY))
			{
				var option = options.GetOption(NMT_OPTION_CALLBACK_REGISTRY) as
							 INMTranscoderOptionCallbackRegistry;
				if (option != null)
				{
					var id = option.Register(callbackFunc);
					if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
					return id;
				}
			}
            return -1;
        }

        public static void UnregisterFromCallbackRegistry(this INMTranscoderOptions options, int id)
        {
            // Ids below zero are ignored, so the -1 from a failed registration can be handed back
            // here and nothing happens.
            if (id > -1 && options.IsOptionSupported(NMT_OPTION_CALLBACK_REGISTRY))
            {

				var option = options.GetOption(NMT_OPTION_CALLBACK_REGISTRY) as
							 INMTranscoderOptionCallbackRegistry;
				if (option != null)
				{
					option.Unregister(id);
					if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
				}
            }
        }

        public static void AddJobEmbededSubtitle(this INMTranscoderOptions options, uint index, string subtitlePath, long beginTime, long endTime, int delay, string tag, double fromFramerate, double toFramerate)
        {
            if (options.IsOptionSupported(NMT_OPTION_SUBTITILE))
            {
                var option = options.GetOption(NMT_OPTION_SUBTITILE) as INMTranscoderOptionSubtitle;
                if (option != null)
                {
                    // Enabled is switched on before each add, so adding any subtitle turns
                    // subtitle output on for the job.
                    option.Enabled = true;
                    // The engine call takes its arguments in a different order: tag moves from
                    // sixth place in this method to third, ahead of beginTime.
                    option.AddEmbeddedSubtitle(index, subtitlePath, tag, beginTime, endTime, delay, fromFramerate, toFramerate);
                    if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
                }
            }
        }

        public static void AddJobForcedSubtitle(this INMTranscoderOptions options, string subtitlePath, long beginTime, long endTime, int delay, double fromFramerate, double toFramerate)
        {
            if (options.IsOptionSupported(NMT_OPTION_SUBTITILE))
            {
                var option = options.GetOption(NMT_OPTION_SUBTITILE) as INMTranscoderOptionSubtitle;
                if (option != null)
                {
                    option.Enabled = true;
                    option.SetForcedSubtitle(subtitlePath, beginTime, endTime, delay, fromFramerate, toFramerate);
                    if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
                }
            }
        }

        public static int GetSubtitleOutputMode(this INMTranscoderOptions options)
        {
            // Check if Subtitle Option Supported
            if (!options.IsOptionSupported(NMT_OPTION_SUBTITILE))
            {
                // The fallback 0 is returned both when the option is absent and when the cast
                // fails, so it cannot be told apart from a real mode 0.
                return 0;
            }

            var option = options.GetOption(NMT_OPTION_SUBTITILE) as INMTranscoderOptionSubtitle;
            if (option == null)
            {
                return 0;
            }

            // try/finally releases the wrapper even if GetOutputMode throws. The uint is cast to
            // int unchecked, so values above int.MaxValue come out negative.
            try
            {
                uint outputMode = 0;
                option.GetOutputMode(ref outputMode);
                return (int)outputMode;
            }
            finally
            {
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static void SetSubtitleOutputMode(this INMTranscoderOptions options, int outputMode)
        {
            // Check if Subtitle Option Supported
            if (!options.IsOptionSupported(NMT_OPTION_SUBTITILE))
            {
                return;
            }

            var option = options.GetOption(NMT_OPTION_SUBTITILE) as INMTranscoderOptionSubtitle;
            if (option == null)
            {
                return;
            }

            try
            {
                // The int is cast to the engine's uint with no range check; a negative value wraps
                // to a large one.
                option.SetOutputMode((uint)outputMode);
            }
            finally
            {
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static INMTranscoderOptionVideoAnalysisResult GetVideoAnalysisResult(this INMTranscoderOptions options)
        {
            // Check of NMT_OPTION_VIDEANALYSIS Option Supported
            if (!options.IsOptionSupported(NMT_OPTION_VIDEANALYSIS))
            {
                return null;
            }

            // The option is returned without being released, so the reference stays with the
            // caller. Null means the option is unsupported or of another type.
            return options.GetOption(NMT_OPTION_VIDEANALYSIS) as INMTranscoderOptionVideoAnalysisResult;
        }

        public static void SetAudioOnly(this INMTranscoderOptions options, bool audioOnly)
        {
			if (!options.IsOptionSupported(NMT_OPTION_AUDIO_ONLY))
			{
				return;
			}

			var option = options.GetOption(NMT_OPTION_AUDIO_ONLY) as INMTranscoderOptionAudioOnly;
			if (option != null)
			{
				option.SetAudioOnly(audioOnly);
				if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
			}
        }

        public static void SetOrder(this INMTranscoderOptions options, int index)
        {
            // Because this is an extension method, it can be called on a null options set; the
            // explicit check makes that a no-op.
            if (options == null || !options.IsOptionSupported(NMT_OPTION_SET_ORDER))
            {
                return;
            }

            var option = options.GetOption(NMT_OPTION_SET_ORDER) as INMTranscoderOptionSetOrder;
            if (option != null)
            {
                option.SetOrderNumber(index);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static int GetOrder(this INMTranscoderOptions options)
        {
            if (options == null || !options.IsOptionSupported(NMT_OPTION_SET_ORDER))
            {
                // 0 is the fallback for a null set, an unsupported option or a failed cast.
                return 0;
            }

            var orderNumber = 0;
            var option = options.GetOption(NMT_OPTION_SET_ORDER) as INMTranscoderOptionSetOrder;
            if (option != null)
            {
                orderNumber = option.GetOrderNumber();
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
            return orderNumber;
        }

		public static bool IsOptionSupported(this INMTranscoderOptions options, string nmt_option)
		{
			// Linear scan that asks the engine for the count on every pass. Each check therefore
			// costs a count call and an ID call per option up to the match. Callers that pass it
			// still call GetOption afterwards, a second lookup of the same ID.
			for (int i = 0; i < options.GetOptionCount(); i++)
			{
				if (options.GetOptionId(i) == nmt_option)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Combines the null check, the support scan and the cast, and any one failing gives null.
		/// The option comes back unreleased, and the callers in this class release it themselves.
		/// </summary>
		public static T GetSafeOption<T>(this INMTranscoderOptions options, string nmt_option) where T : class
		{
			if (options != null && options.IsOptionSupported(nmt_option))
			{
				return options.GetOption(nmt_option) as T;
			}
			
			return null;
		}

        public static void SetWatermark(this INMTranscoderOptions options, int VideoWidth, int VideoHeight)
        {
            var option = options.GetOption(NMT_OPTION_WATERMARK) as INMTranscoderOptionWatermark;
            if(option != null)
            {
                // The bitmap is saved as BMP into memory, and the stream is rewound to position 0
                // so the adapter starts reading from the first byte.
                MemoryStream ms = new MemoryStream();
                Bitmap origBitmap = Properties.Resources.BackgroundImage;
                // Black pixels become transparent before saving, so black areas of the resource
                // image do not cover the video.
                origBitmap.MakeTransparent(Color.Black);
                origBitmap.Save(ms, ImageFormat.Bmp);
                ms.Position = 0;
                StreamAdapter streamAdapter = new StreamAdapter(ms, true);
                int Iw = origBitmap.Width;
                int Ih = origBitmap.Height;

                // Fits the image inside the frame with its aspect ratio kept. The
                // cross-multiplication compares the ratios without division, and long keeps the
                // products from overflowing int. Image 400x300 on 1920x1080 video: 1920*300=576000
                // > 400*1080=432000, so height limits and the size becomes 1440x1080.
                if ((long)VideoWidth * Ih > (long)Iw * VideoHeight)
                {
                    Iw = (VideoHeight * Iw) / Ih;
                    Ih = VideoHeight;
                }
                else
                {
                    // Width limits instead: image 400x300 on 1280x1024 video becomes 1280x960.
                    Ih = (VideoWidth * Ih) / Iw;
                    Iw = VideoWidth;
                }

                option.Enabled = true;
                option.Bitmap = streamAdapter;
                // Centres the scaled image: 1440x1080 on 1920x1080 is placed at (240, 0), and
                // 1280x960 on 1280x1024 at (0, 32).
                option.put_Position((VideoWidth - Iw) / 2, (VideoHeight - Ih) / 2, Iw, Ih);
                Marshal.ReleaseComObject(option);
            }
        }

        public static CropRect GetCrop(this INMTranscoderOptions options, ref CropRect rect)
        {
            var option = options.GetOption(NMT_OPTION_CROP) as INMTranscoderOptionCrop;
            if(option != null)
            {
                // Values are written straight into rect's fields in the engine's top, left,
                // bottom, right order. With no crop option, rect is returned unchanged.
                option.GetCropRect(out rect.Top, out rect.Left, out rect.Bottom, out rect.Right);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }

            return rect;
        }

        public static void SetCrop(this INMTranscoderOptions options, CropRect rect)
        {
            var option = options.GetOption(NMT_OPTION_CROP) as INMTranscoderOptionCrop;
            if(option != null)
            {
                // Uses the same top, left, bottom, right order as GetCrop, so a rect read there
                // can be written back unchanged.
                option.SetCropRect(rect.Top, rect.Left, rect.Bottom, rect.Right);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static void SetXMPMetaData(this INMTranscoderOptions options, NMT_XMP_IPTC_MetaData nkey, string value)
        {
            var option = options.GetOption(NMT_OPTION_XMP_METADATA) as INMTranscoderOptionXMPMetaData;
            if (option != null)
            {
                option.PutXMPMetadata(nkey, value);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }
        }

        public static string GetXMPMetaData(this INMTranscoderOptions options, NMT_XMP_IPTC_MetaData nkey)
        {
            // Stays empty when the options set has no XMP metadata option.
            string value = "";
            var option = options.GetOption(NMT_OPTION_XMP_METADATA) as INMTranscoderOptionXMPMetaData;
            if (option != null)
            {
                value = option.GetXMPMetadata(nkey);
                if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
            }

            return value;
        }
    }
}
