/*
 * Presents one subtitle stream of a media file. Its format is parsed from the metadata's codec
 * name, and its output mode is read from and written to the engine item's options through
 * OptionsHelper, but only after checking that those options support the subtitle option. Both
 * setters raise a change notification only when the value really changes, so bound views are not
 * refreshed by no-op assignments.
 */
using System;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A subtitle stream of a file; its format comes from the file's stream metadata, its output mode
    /// is the engine item's subtitle option.
    /// </summary>
    internal class PttFileSubtitleStream : PttFileItem, ISubtitleStream
    {
        private bool _isSubtitleEditingExpanded;

        public PttFileSubtitleStream(IPropertyContainer metadata, INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name, int subtitleIndex)
            : base(metadata, configurator, parent, previous, name)
        {
            // This is the stream's position among the file's subtitle streams, as given by the
            // creator; it never changes after construction.
            InternalIndex = subtitleIndex;
        }

        public int InternalIndex { get; private set; }

        /// <summary>
        /// The format named in the metadata (Unknown when none is).
        /// </summary>
        public Subtitles.SubtitleFormat Format
        {
            get
            {
                Subtitles.SubtitleFormat format;
                string codec = Metadata.GetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName));
                // Parsing ignores case, so the codec name only has to match a member name in
                // spelling. A null, empty or unmatched name yields Unknown, and Enum.TryParse also
                // accepts a numeric string as the member with that value.
                return !string.IsNullOrEmpty(codec) && Enum.TryParse(codec, true, out format) ? format : Subtitles.SubtitleFormat.Unknown;
            }
        }

        public int SubtitleOutputMode
        {
            get
            {
                // When the option is not supported, the getter reports 0 and reads no options.
                INMTranscoderOptions options = IsSubtitleOutputModeSupported ? PttConfigurator.GetItemOptions() : null;
                return options == null ? 0 : OptionsHelper.GetSubtitleOutputMode(options);
            }
            set
            {
                INMTranscoderOptions options = IsSubtitleOutputModeSupported ? PttConfigurator.GetItemOptions() : null;
                // Nothing is written and no notification is raised when the option is unsupported
                // or the value is unchanged.
                if (options != null && OptionsHelper.GetSubtitleOutputMode(options) != value)
                {
                    OptionsHelper.SetSubtitleOutputMode(options, value);
                    ReportPropertyChanged("SubtitleOutputMode");
                }
            }
        }

        public bool IsSubtitleOutputModeSupported
        {
            get
            {
                INMTranscoderOptions options = PttConfigurator == null ? null : PttConfigurator.GetItemOptions();
                // Support needs three things: a configurator, options returned from it, and those
                // options listing the subtitle option key.
                return options != null && OptionsHelper.IsOptionSupported(options, "NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}");
            }
        }

        public bool IsSubtitleEditingExpanded
        {
            get { return _isSubtitleEditingExpanded; }
            set
            {
                if (value != _isSubtitleEditingExpanded)
                {
                    _isSubtitleEditingExpanded = value;
                    ReportPropertyChanged("IsSubtitleEditingExpanded");
                }
            }
        }
    }
}
