/*
 * A DVD title node with three jobs: it reports an auto-detected crop taken from its first video
 * stream's metadata, and it applies a profile to itself and to every chapter child configurator.
 * It also copies its streams' per-stream use flags onto a chapter's streams by position within
 * each stream type. Profile and stream-flag work goes straight through child configurators looked
 * up by index and id, not through the PttItem child chain. Only SetProfileForChapter and the crop
 * helper swallow exceptions.
 */
using System;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using NMTTranscoderLib;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.Encoding
{
	internal class PttDvdTitle : PttDvdStreamContainer, IDvdTitle, IStreamContainer, IMediaItem, IItem, INotifyPropertyChanged, IDisposable, ICompressableItem
	{
		public PttDvdTitle(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous): base(configurator, parent, previous)
		{
		}

        /// <summary>
        /// Delegates to the static helper so the same crop logic can run on any
        /// PttDvdStreamContainer.
        /// </summary>
        public override CropRect GetAutoDetectedCrop()
        {
            return GetVideoAutoDetectedCrop(this);
        }

        /// <summary>
        /// Takes the four crop edges from the metadata of the first child that is an IVideoStream.
        /// Any exception while reading them is swallowed, and an empty crop (the base item's
        /// result) is returned instead.
        /// </summary>
        public static CropRect GetVideoAutoDetectedCrop(PttDvdStreamContainer title)
        {
            try
            {
                // A first video stream that is not a PttDvdItem casts to null, so the result falls
                // through to an empty crop.
                PttDvdItem first = title.Children.Where(o => o is IVideoStream).FirstOrDefault() as PttDvdItem;
                if (first != null)
                {
                    int left = first.PttConfigurator.GetMetaInfoIntValue("DvdItem.MetaData.Video.CropLeft");
                    int top = first.PttConfigurator.GetMetaInfoIntValue("DvdItem.MetaData.Video.CropTop");
                    int right = first.PttConfigurator.GetMetaInfoIntValue("DvdItem.MetaData.Video.CropRight");
                    int bottom = first.PttConfigurator.GetMetaInfoIntValue("DvdItem.MetaData.Video.CropBottom");
                    return new CropRect(left, top, right, bottom);
                }
            }
            catch (Exception)
            {

            }
            return new CropRect();
        }

        /// <summary>
        /// The base call covers the title's own options. The loop then reaches each chapter through
        /// the configurator's child list, by index and then by id.
        /// </summary>
        public override void SetProfile(INMTranscoderProfileGeneric profile)
        {
            base.SetProfile(profile);

            // This loop has no catch, so a failing child lookup propagates to the caller. Failures
            // inside SetProfileForChapter do not stop the loop.
            int len = PttConfigurator.GetChildItemCount();
            for (int i = 0; i < len; i++)
            {
                string id = PttConfigurator.GetChildItemId(i);
                INMTranscoderItemConfigurator child = PttConfigurator.GetChildItemConfigurator(id);

                if (child.GetMetaInfoStringValue("DvdItem.MetaData.Type") == "DvdItem.MetaData.Type.Chapter")
                {
                    SetProfileForChapter(child, profile);
                }
            }
        }
        /// <summary>
        /// Mirrors the base SetProfile but targets a chapter's configurator. Errors are swallowed
        /// per chapter.
        /// </summary>
        private void SetProfileForChapter(INMTranscoderItemConfigurator childItem, INMTranscoderProfileGeneric profile)
        {
            try
            {
                INMTranscoderOptions options = childItem.GetItemOptions();
                if (options != null)
                {
                    if (OptionsHelper.IsOptionSupported(options, "NMT.Option.GenericProfile..{0C4FC8A3-7271-4791-99D7-197377058D9D}"))
                    {
                        OptionsHelper.SetGenericProfile(options, profile);
                    }
                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Copies the title's stream use flags onto a chapter by position within each stream type.
        /// Example: the title has audio flags [on, off] and the chapter has three audio streams.
        /// The chapter's first audio stream becomes on, its second off, and its third keeps its own
        /// setting because index 2 is not below the count of 2. Menu instances are skipped
        /// entirely.
        /// </summary>
        public void UpdateToChapterAllStream(INMTranscoderItemConfigurator chapterItemConfigurator)
        {
            List<bool> audioStreamInfo = new List<bool>();
            List<bool> videoStreamInfo = new List<bool>();
            List<bool> subtitleStreamInfo = new List<bool>();

            if (this != null && !(this is PttDvdMenu))
            {
                PttDvdTitle title = this;
                // Flags are collected in the title's child order, one list per stream type. That
                // order is what the positional matching below depends on.
                int len = title.PttConfigurator.GetChildItemCount();
                for (int i = 0; i < len; i++)
                {
                    string id = title.PttConfigurator.GetChildItemId(i);
                    INMTranscoderItemConfigurator streamItem = title.PttConfigurator.GetChildItemConfigurator(id);

                    string strmType = streamItem.GetMetaInfoStringValue("DvdItem.MetaData.Type");
                    if (strmType == "DvdItem.MetaData.Type.StreamAudio") audioStreamInfo.Add(streamItem.GetItemOptions().GetUseItem());
                    if (strmType == "DvdItem.MetaData.Type.StreamVideo") videoStreamInfo.Add(streamItem.GetItemOptions().GetUseItem());
                    if (strmType == "DvdItem.MetaData.Type.StreamSubtitle") subtitleStreamInfo.Add(streamItem.GetItemOptions().GetUseItem());
                }

                // Nothing is written unless the passed configurator's metadata type marks it as a
                // chapter.
                if (chapterItemConfigurator.GetMetaInfoStringValue("DvdItem.MetaData.Type") == "DvdItem.MetaData.Type.Chapter")
                {
                    int idxAudio = -1;
                    int idxVideo = -1;
                    int idxSubtitle = -1;

                    int chapLen = chapterItemConfigurator.GetChildItemCount();
                    for (int chapIdx = 0; chapIdx < chapLen; chapIdx++)
                    {
                        string id = chapterItemConfigurator.GetChildItemId(chapIdx);
                        INMTranscoderItemConfigurator chapStream = chapterItemConfigurator.GetChildItemConfigurator(id);

                        string strmType = chapStream.GetMetaInfoStringValue("DvdItem.MetaData.Type");

                        if (strmType == "DvdItem.MetaData.Type.StreamAudio")
                        {
                            ++idxAudio;
                            // Chapter streams beyond the number of same-type title streams are
                            // left unchanged.
                            if (idxAudio < audioStreamInfo.Count)
                            {
                                chapStream.GetItemOptions().SetUseItem(audioStreamInfo[idxAudio]);
                            }
                        }
                        if (strmType == "DvdItem.MetaData.Type.StreamVideo")
                        {
                            ++idxVideo;
                            if (idxVideo < videoStreamInfo.Count)
                            {
                                chapStream.GetItemOptions().SetUseItem(videoStreamInfo[idxVideo]);
                            }
                        }
                        if (strmType == "DvdItem.MetaData.Type.StreamSubtitle")
                        {
                            ++idxSubtitle;
                            if (idxSubtitle < subtitleStreamInfo.Count)
                            {
                                chapStream.GetItemOptions().SetUseItem(subtitleStreamInfo[idxSubtitle]);
                            }
                        }
                    }
                }
            }
        }

	}
}
