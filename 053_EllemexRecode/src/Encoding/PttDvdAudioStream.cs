/*
 * Exposes one audio stream of a DVD title as an audio-stream item whose properties come from the
 * transcoder configurator's metadata under DvdItem.MetaData.Audio keys. Most properties query the
 * configurator on every read, while BitRate is read once in the constructor and can be changed
 * afterwards. Two shared converter tables turn the codec and extension strings into enums. Setting
 * Index or Enabled first updates the item itself. It then pushes the same value to the matching
 * audio stream inside every chapter of the parent title, matched by position among audio children.
 */
using System;
using System.Text;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;
using NMTTranscoderLib;
using Ellemex.License;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.Encoding
{
    class PttDvdAudioStream : PttDvdItem, IAudioStream, IAudioStreamWithProfile
    {
        /// <summary>
        /// Shared by every instance; maps the extension metadata string to AudioExtension, with
        /// None passed to the converter's constructor for strings outside the table.
        /// </summary>
        private static PttStringToTypeConverter<AudioExtension> _converterExtension =
            new PttStringToTypeConverter<AudioExtension>(AudioExtension.None)
                {
                    {"DvdItem.MetaData.Audio.Extension.Normal", AudioExtension.Normal},
                    {"DvdItem.MetaData.Audio.Extension.VisualImpaired", AudioExtension.VisualImmpaired},
                    {"DvdItem.MetaData.Audio.Extension.DirComments1", AudioExtension.DirComments1},
                    {"DvdItem.MetaData.Audio.Extension.DirComments2", AudioExtension.DirComments2},
                };

        /// <summary>
        /// Maps the codec metadata string to AudioEncoding in the same way; the HDA entry is paired
        /// with DELite as written.
        /// </summary>
        private static PttStringToTypeConverter<AudioEncoding> _converterEncoding =
            new PttStringToTypeConverter<AudioEncoding>(AudioEncoding.None)
                {
                    {"DvdItem.MetaData.Audio.Codec.AC3", AudioEncoding.AC3},
                    {"DvdItem.MetaData.Audio.Codec.HDA", AudioEncoding.DELite},
                    {"DvdItem.MetaData.Audio.Codec.LPCM", AudioEncoding.Lpcm},
                    {"DvdItem.MetaData.Audio.Codec.MPEG2", AudioEncoding.Mpeg2},
                };

        /// <summary>
        /// Builds the item with its parent and preceding sibling, then snapshots the bit rate.
        /// Later metadata changes do not reach BitRate unless it is set again.
        /// </summary>
        public PttDvdAudioStream(INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous)
            : base(_configurator, parent, previous)
        {
            AudioAttributes = new ProfileAudioAttributes();
            BitRate = MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Audio.BitRate");
        }

        /// <summary>
        /// Joins the language, the format display text and the channel text with single spaces.
        /// Each part is read at call time, so the name follows the current metadata.
        /// </summary>
        protected override string GetItemDisplayName()
        {
            return String.Format("{0} {1} {2}", Language, this.DisplayFormat, PttItem.GetChannelsDisplayString(Channels));
        }


        #region IAudioStreamWithProfile Members

        public ProfileAudioAttributes AudioAttributes { get; set; }

        public int BitRate { get; set; }

        #endregion

        #region IAudioStream Members

        /// <summary>
        /// Channels, InternalIndex and SampleRate cache nothing, so every read costs one metadata
        /// lookup on the configurator.
        /// </summary>
        public int Channels
        {
            get { return MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Audio.Channels"); }
        }

        public int InternalIndex
        {
            get { return MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Index"); }
        }

        public int SampleRate
        {
            get { return MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Audio.SampleRate"); }
        }

        public string DisplayFormat
        {
            get
            {
                return GetFormatDisplayString(Format);
            }
        }

        /// <summary>
        /// Format and Extension take the raw metadata string and run it through the shared
        /// converters on each access.
        /// </summary>
        public AudioEncoding Format
        {
            get { return _converterEncoding.Convert(MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Audio.Codec")); }
        }

        public AudioExtension Extension
        {
            get { return _converterExtension.Convert(MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Audio.Extension")); }
        }

        public string Language
        {
            get { return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Audio.Language"); }
        }

        public string TwoLetterLC
        {
            get { return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Audio.ISO639Alpha2"); }
        }

        /// <summary>
        /// The same value is returned for every DVD audio stream, whatever its metadata says.
        /// </summary>
        public LicenseLimitationId LicenseLimitation
        {
            get { return LicenseLimitationId.LicenseLimitations31DvdTitle; }
        }

        /// <summary>
        /// Overridden so that reordering this title-level stream also reorders its chapter copies;
        /// the base value is stored before the change is propagated.
        /// </summary>
        public override int Index
        {
            get
            {
                return base.Index;
            }
            set
            {
                base.Index = value;
                this.UpdateIndexToChapterAudioStream(value);
            }
        }

        /// <summary>
        /// Overridden for the same reason as Index: the base flag is set first, then the chapter
        /// copies receive the same use-item state.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                this.UpdateEnabledToChapterAudioStream(value);
            }
        }

        /// <summary>
        /// Finds this stream's position among the audio children of the parent title, then writes
        /// index as the order option of the audio child at that same position in every chapter.
        /// Example: the title children are Video, Audio A, Audio B (this item), Chapter 1 and
        /// Chapter 2. The first loop stops with count 1 at Audio B. In each chapter the second
        /// audio child (audiostreamCount 1) then gets SetOrder(index).
        /// </summary>
        public void UpdateIndexToChapterAudioStream(int index)
        {
            // Runs only when the parent is a title and not a menu; for any other parent nothing is
            // propagated.
            if (this.Parent is PttDvdTitle && !(this.Parent is PttDvdMenu))
            {
                PttDvdTitle titleItemForIndex = this.Parent as PttDvdTitle;
                int childCountTitle = titleItemForIndex.PttConfigurator.GetChildItemCount();
                // Starts at -1 so that the first audio child found becomes position 0.
                int count = -1;

                // Get count
                for (int i = 0; i < childCountTitle; i++)
                {
                    string strIdFromTitle = titleItemForIndex.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator itemConfigurationFromTitle = titleItemForIndex.PttConfigurator.GetChildItemConfigurator(strIdFromTitle);

                    string type = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromTitle, "DvdItem.MetaData.Type");
                    // Only direct audio children of the title are counted; video, chapter and
                    // other children leave count unchanged.
                    if (type == "DvdItem.MetaData.Type.StreamAudio")
                    {
                        ++count;

                        string idFromAudioItem = itemConfigurationFromTitle.GetItemMetaInformation().GetValue("DvdItem.MetaData.Id").ToString();

                        // The Id metadata value is compared as a string with this item's UniqueId.
                        if (idFromAudioItem == this.UniqueId)
                        {
                            break;
                        }
                    }
                }

                // set index
                for (int i = 0; i < childCountTitle; i++)
                {
                    string strIdFromTitle = titleItemForIndex.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator itemConfigurationFromTitle = titleItemForIndex.PttConfigurator.GetChildItemConfigurator(strIdFromTitle);

                    string type = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromTitle, "DvdItem.MetaData.Type");
                    // Chapters are handled one by one, and each gets its own audio counter, so
                    // positions are counted within that chapter only.
                    if (type == "DvdItem.MetaData.Type.Chapter")
                    {
                        int audiostreamCount = -1;
                        int childCount = itemConfigurationFromTitle.GetChildItemCount();
                        for (int j = 0; j < childCount; j++)
                        {
                            string strIdFromChapter = itemConfigurationFromTitle.GetChildItemId(j);
                            INMTranscoderItemConfigurator itemConfigurationFromChapter = itemConfigurationFromTitle.GetChildItemConfigurator(strIdFromChapter);

                            string typeFromChapter = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromChapter, "DvdItem.MetaData.Type");
                            if (typeFromChapter == "DvdItem.MetaData.Type.StreamAudio")
                            {
                                ++audiostreamCount;

                                if (audiostreamCount == count)
                                {
                                    // Only the first audio child at the matching position is
                                    // changed; the inner loop then stops and the next chapter is
                                    // handled.
                                    OptionsHelper.SetOrder(itemConfigurationFromChapter.GetItemOptions(), index);
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }
        
        /// <summary>
        /// Uses the same two-pass lookup as UpdateIndexToChapterAudioStream but writes the use-item
        /// state instead of the order. A stream disabled on the title is therefore also disabled in
        /// each chapter.
        /// </summary>
        public void UpdateEnabledToChapterAudioStream(bool isEnable)
        {
            if (this.Parent is PttDvdTitle && !(this.Parent is PttDvdMenu))
            {
                PttDvdTitle titleItemForIndex = this.Parent as PttDvdTitle;
                int childCountTitle = titleItemForIndex.PttConfigurator.GetChildItemCount();
                int count = -1;

                // Get count
                for (int i = 0; i < childCountTitle; i++)
                {
                    string strIdFromTitle = titleItemForIndex.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator itemConfigurationFromTitle = titleItemForIndex.PttConfigurator.GetChildItemConfigurator(strIdFromTitle);

                    string type = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromTitle, "DvdItem.MetaData.Type");
                    if (type == "DvdItem.MetaData.Type.StreamAudio")
                    {
                        ++count;

                        string idFromAudioItem = itemConfigurationFromTitle.GetItemMetaInformation().GetValue("DvdItem.MetaData.Id").ToString();

                        if (idFromAudioItem == this.UniqueId)
                        {
                            break;
                        }
                    }
                }

                // set enabled
                for (int i = 0; i < childCountTitle; i++)
                {
                    string strIdFromTitle = titleItemForIndex.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator itemConfigurationFromTitle = titleItemForIndex.PttConfigurator.GetChildItemConfigurator(strIdFromTitle);

                    string type = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromTitle, "DvdItem.MetaData.Type");
                    if (type == "DvdItem.MetaData.Type.Chapter")
                    {
                        int audiostreamCount = -1;
                        int childCount = itemConfigurationFromTitle.GetChildItemCount();
                        for (int j = 0; j < childCount; j++)
                        {
                            string strIdFromChapter = itemConfigurationFromTitle.GetChildItemId(j);
                            INMTranscoderItemConfigurator itemConfigurationFromChapter = itemConfigurationFromTitle.GetChildItemConfigurator(strIdFromChapter);

                            string typeFromChapter = MetadataHelper.GetMetaInfoStringValue(itemConfigurationFromChapter, "DvdItem.MetaData.Type");
                            if (typeFromChapter == "DvdItem.MetaData.Type.StreamAudio")
                            {
                                ++audiostreamCount;

                                if (audiostreamCount == count)
                                {
                                    // Applies isEnable to the chapter copy at the same audio
                                    // position; chapters with fewer audio children are left
                                    // untouched.
                                    OptionsHelper.SetUseItem(itemConfigurationFromChapter.GetItemOptions(), isEnable);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
