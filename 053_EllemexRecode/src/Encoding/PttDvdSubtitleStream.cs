/*
 * Represents one DVD subtitle stream and reads its language, extension, index and output mode from
 * the transcoder item's metadata and options. Writes to Index, Enabled and SubtitleOutputMode are
 * copied to the matching subtitle under every chapter of the parent title. First, this subtitle's
 * zero-based position among the title's subtitle children is found by comparing metadata ids with
 * UniqueId. Then, in each chapter child, the subtitle at that same position receives the same
 * order, use flag or output mode. Menu parents are left out of this copying, and the output mode
 * is cached after it is first read.
 */
#region Using Statements

using System;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Helper;

using System.Runtime.InteropServices;

using NMTTranscoderLib;
#endregion

namespace Ellemex.Recode.Encoding
{
    internal class PttDvdSubtitleStream: PttDvdItem, ISubtitleStream
    {
        #region Member Variables

        /// <summary>
        /// Static, so it is shared by all instances; it maps each extension string stored in the
        /// item metadata to a SubtitleExtension member.
        /// </summary>
        private static PttStringToTypeConverter<SubtitleExtension> _converterExtension = new PttStringToTypeConverter<SubtitleExtension>(default(SubtitleExtension))
                                                                                         {
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.Normal", SubtitleExtension.Normal},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.Big", SubtitleExtension.Big},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.Child", SubtitleExtension.Child},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.ClosedNormal", SubtitleExtension.ClosedNormal},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.ClosedBig", SubtitleExtension.ClosedBig},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.ClosedChild", SubtitleExtension.ClosedChild},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.Forced", SubtitleExtension.Forced},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.DirCommentNormal", SubtitleExtension.DirCommentNormal},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.DirCommentBig", SubtitleExtension.DirCommentBig},
                                                                                             {"DvdItem.MetaData.Subtitle.Extension.DirCommentChild", SubtitleExtension.DirCommentChild},
                                                                                         };

        /// <summary>
        /// View state only: it is never sent to the transcoder, and it raises a change notice only
        /// when the value actually changes.
        /// </summary>
        private bool _isSubtitleEditingExpanded = false;

        /// <summary>
        /// -1 means "not read yet"; any value of 0 or more is returned from the cache. Setting a
        /// negative value makes the next read query the options again.
        /// </summary>
        private int _subtitleOutputMode = -1;

        #endregion

        #region Constructors

        public PttDvdSubtitleStream(INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous)
            : base(_configurator, parent, previous)
        {            
        }
        #endregion

        public string Language
        {
            get
            {
                return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Subtitle.Language");
            }
        }

        public string TwoLetterLC
        {
            get
            {
                return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Subtitle.ISO639Alpha2");
            }
        }

        public SubtitleExtension Extension
        {
            get
            {
                // The raw metadata string is looked up in the shared extension table.
                return PttDvdSubtitleStream._converterExtension.Convert(MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Subtitle.Extension"));
            }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public int InternalIndex
        {
            get
            {
                // This metadata index is separate from the overridden Index property below, which
                // goes through the base class.
                return MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Index");
            }
        }

        public int SubtitleOutputMode
        {
            get
            {
                // If the option is unsupported or there is no configurator, 0 is returned and
                // nothing is cached, so support is checked again on the next read.
                if (!IsSubtitleOutputModeSupported || 
                     PttConfigurator == null)
                {
                    return 0;
                }

                if (_subtitleOutputMode >= 0)
                {
                    return _subtitleOutputMode;
                }

                int outputMode = 0;

                // The options object is fetched for this read only and released afterwards, but
                // only when it really is a COM object.
                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options != null)
                {
                    outputMode = OptionsHelper.GetSubtitleOutputMode(options);

                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                }
                // The result is cached even when the options were null (as 0), so later reads do
                // not query the transcoder again.
                _subtitleOutputMode = outputMode;

                return outputMode;
            }
            set
            {
                // Writes are dropped silently when the option is unsupported; no propagation or
                // notice happens.
                if (!IsSubtitleOutputModeSupported || PttConfigurator == null)
                {
                    return;
                }

                // Setting the value already cached does nothing, including no chapter update and
                // no notice. A cache still at -1 never matches a valid mode, so the first real
                // write always goes through.
                if (_subtitleOutputMode == value)
                {
                    return;
                }
                // The cache is updated before the options are written, so it holds the new mode
                // even if the options turn out to be null.
                _subtitleOutputMode = value;

                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options != null)
                {
                    OptionsHelper.SetSubtitleOutputMode(options, value);

                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                }

                // Chapter copies are updated before listeners are told of the change.
                UpdateSubtitleOutputModeToChapterSubtitleStream(value);
                ReportPropertyChanged("SubtitleOutputMode");
            }
        }

        public bool IsSubtitleOutputModeSupported
        {
            get
            {
                if (PttConfigurator == null)
                {
                    return false;
                }

                // Every call fetches and releases the options again. The output mode getter and
                // setter both call this first, so each of their accesses makes one extra options
                // round trip.
                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options == null)
                {
                    return false;
                }

                // Support depends only on whether the item's options contain this subtitle option
                // key.
                bool isSupported = OptionsHelper.IsOptionSupported(options, "NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}");
    
                if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);

                return isSupported;
            }
        }

        public bool IsSubtitleEditingExpanded
        {
            get
            {
                return _isSubtitleEditingExpanded;
            }
            set
            {
                if (value != _isSubtitleEditingExpanded)
                {
                    _isSubtitleEditingExpanded = value;

                    ReportPropertyChanged("IsSubtitleEditingExpanded");
                }
            }
        }

        #region ISubtitleStream Members

        public string SubtitleFormatDisplayName
        {
            // Always reports "VOB", whatever the stream's metadata says.
            get { return "VOB"; }
        }
        #endregion

        public override int Index
        {
            get
            {
                return base.Index;
            }
            set
            {
                // The base index is set first; the same value then becomes the order of the
                // matching subtitle in every chapter.
                base.Index = value;
                UpdateIndexToChapterSubtitleStream(value);
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // The use flag of each chapter copy follows this stream's enabled state; the base
                // state is set first.
                base.Enabled = value;
                UpdateEnabledToChapterSubtitleStream(value);
            }
        }

        /// <summary>
        /// Works in two passes over the parent title's children. Example: the children are video,
        /// subtitle A, audio, subtitle B, chapter 1, chapter 2, and this stream is B. The first
        /// pass gives position 1. The second pass then calls SetOrder(index) on the second subtitle
        /// child of chapter 1 and of chapter 2.
        /// </summary>
        public void UpdateIndexToChapterSubtitleStream(int index)
        {
            // Only a title parent that is not a menu is handled; any other parent makes this call
            // do nothing.
            if (this.Parent is PttDvdTitle && !(this.Parent is PttDvdMenu))
            {
                PttDvdTitle chapterItem = this.Parent as PttDvdTitle;
                int subtitleIndex = -1;
                int childItemCount = chapterItem.PttConfigurator.GetChildItemCount();
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.StreamSubtitle")
                    {
                        // The counter is incremented before the id test, so the first subtitle
                        // child has position 0.
                        subtitleIndex++;
                        // If no id matches, the loop ends on the position of the last subtitle
                        // child. If the title has no subtitle children, the position stays -1, and
                        // the second pass then changes nothing, because chapter counters are
                        // always 0 or more when compared.
                        if (childItemConfigurator.GetItemMetaInformation().GetValue("DvdItem.MetaData.Id").ToString() == this.UniqueId)
                        {
                            break;
                        }
                    }
                }
                
                // The second pass visits the same children again but only looks inside chapter
                // items.
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.Chapter")
                    {
                        // The position counter restarts for each chapter, so positions are
                        // compared chapter by chapter.
                        int chapterSubtitleIndex = -1;
                        int chapterSubtitleCount = childItemConfigurator.GetChildItemCount();
                        for (int j = 0; j < chapterSubtitleCount; j++)
                        {
                            string chapterSubtitleItemID = childItemConfigurator.GetChildItemId(j);
                            INMTranscoderItemConfigurator chapterSubtitleItemConfigurator = childItemConfigurator.GetChildItemConfigurator(chapterSubtitleItemID);
                            string chapterSubtitleItemType = MetadataHelper.GetMetaInfoStringValue(chapterSubtitleItemConfigurator, "DvdItem.MetaData.Type");

                            if (chapterSubtitleItemType == "DvdItem.MetaData.Type.StreamSubtitle")
                            {
                                chapterSubtitleIndex++;
                                
                                // Only the first subtitle at the matching position is updated;
                                // after that the loop moves on to the next chapter. A chapter with
                                // fewer subtitles is skipped.
                                if (chapterSubtitleIndex == subtitleIndex)
                                {
                                    OptionsHelper.SetOrder(chapterSubtitleItemConfigurator.GetItemOptions(), index);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same two-pass position matching as UpdateIndexToChapterSubtitleStream, but
        /// writes the output mode and releases each chapter subtitle's options afterwards.
        /// </summary>
        public void UpdateSubtitleOutputModeToChapterSubtitleStream(int outputMode)
        {
            if (this.Parent is PttDvdTitle && !(this.Parent is PttDvdMenu))
            {
                PttDvdTitle chapterItem = this.Parent as PttDvdTitle;
                int subtitleIndex = -1;
                int childItemCount = chapterItem.PttConfigurator.GetChildItemCount();
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.StreamSubtitle")
                    {
                        subtitleIndex++;
                        if (childItemConfigurator.GetItemMetaInformation().GetValue("DvdItem.MetaData.Id").ToString() == this.UniqueId)
                        {
                            break;
                        }
                    }
                }
                
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.Chapter")
                    {
                        int chapterSubtitleIndex = -1;
                        int chapterSubtitleCount = childItemConfigurator.GetChildItemCount();
                        for (int j = 0; j < chapterSubtitleCount; j++)
                        {
                            string chapterSubtitleItemID = childItemConfigurator.GetChildItemId(j);
                            INMTranscoderItemConfigurator chapterSubtitleItemConfigurator = childItemConfigurator.GetChildItemConfigurator(chapterSubtitleItemID);
                            string chapterSubtitleItemType = MetadataHelper.GetMetaInfoStringValue(chapterSubtitleItemConfigurator, "DvdItem.MetaData.Type");

                            if (chapterSubtitleItemType == "DvdItem.MetaData.Type.StreamSubtitle")
                            {
                                chapterSubtitleIndex++;
                                
                                if (chapterSubtitleIndex == subtitleIndex)
                                {
                                    INMTranscoderOptions options = chapterSubtitleItemConfigurator.GetItemOptions();
                                    // A chapter subtitle without options is skipped. The break
                                    // leaves only the inner loop, so later chapters are still
                                    // updated.
                                    if (options == null)
                                    {
                                        break;
                                    }

                                    OptionsHelper.SetSubtitleOutputMode(options, outputMode);

                                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same position matching as the other two update methods, and sets the use flag
        /// of each chapter's matching subtitle to isEnable.
        /// </summary>
        public void UpdateEnabledToChapterSubtitleStream(bool isEnable)
        {
            if (this.Parent is PttDvdTitle && !(this.Parent is PttDvdMenu))
            {
                PttDvdTitle chapterItem = this.Parent as PttDvdTitle;
                int subtitleIndex = -1;
                int childItemCount = chapterItem.PttConfigurator.GetChildItemCount();
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.StreamSubtitle")
                    {
                        subtitleIndex++;
                        if (childItemConfigurator.GetItemMetaInformation().GetValue("DvdItem.MetaData.Id").ToString() == this.UniqueId)
                        {
                            break;
                        }
                    }
                }
                
                for (int i = 0; i < childItemCount; i++)
                {
                    string childItemID = chapterItem.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator childItemConfigurator = chapterItem.PttConfigurator.GetChildItemConfigurator(childItemID);
                    string itemType = MetadataHelper.GetMetaInfoStringValue(childItemConfigurator, "DvdItem.MetaData.Type");

                    if (itemType == "DvdItem.MetaData.Type.Chapter")
                    {
                        int chapterSubtitleIndex = -1;
                        int chapterSubtitleCount = childItemConfigurator.GetChildItemCount();
                        for (int j = 0; j < chapterSubtitleCount; j++)
                        {
                            string chapterSubtitleItemID = childItemConfigurator.GetChildItemId(j);
                            INMTranscoderItemConfigurator chapterSubtitleItemConfigurator = childItemConfigurator.GetChildItemConfigurator(chapterSubtitleItemID);
                            string chapterSubtitleItemType = MetadataHelper.GetMetaInfoStringValue(chapterSubtitleItemConfigurator, "DvdItem.MetaData.Type");

                            if (chapterSubtitleItemType == "DvdItem.MetaData.Type.StreamSubtitle")
                            {
                                chapterSubtitleIndex++;
                                
                                if (chapterSubtitleIndex == subtitleIndex)
                                {
                                    OptionsHelper.SetUseItem(chapterSubtitleItemConfigurator.GetItemOptions(), isEnable);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
