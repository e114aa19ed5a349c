/*
 * Backs a quick-tag bar: it exposes the shared CommonQuickTags list and accepts drops onto it. A
 * drag whose DragDropHelper data holds tag items replaces the quick tag under the drop point with
 * the first dragged tag's name, and other drags go to MainView. Subclasses turn the two width
 * properties into dependency properties with their own defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Interfaces;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Nfx.MediaLibrary;
using System.Collections;

namespace Elnolin.Sdk.Helper
{
    public class ImageVideoQuickTag : ViewModelBase, IDropTarget
    {       
        public ImageVideoQuickTag()
        {
        }

        public virtual IList<QuickTag> QuickTagCollection
        {
            get
            {
                return CommonQuickTags.Instance.QuickTagList;
            }
        }

        public virtual double QuickTagItemWidth { get; set; }
        public virtual double QuickTagItemPanelWidth { get; set; }

        /// <summary>
        /// Returns a DragDropEffects value as an int: Copy when the DragDropHelper list holds a tag
        /// item, None when the list holds none, and MainView's answer when there is no such list.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
            {
                return (int)DragDropEffects.None;
            }

            IList dragOriginalData = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (dragOriginalData != null)
            {
                var tagItems = dragOriginalData.OfType<IImageVideoTagItem>();
                if (!tagItems.IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }

                return (int)DragDropEffects.None;
            }

            return MainView.CanDrop(e, -1);
        }

        /// <summary>
        /// Only a non-empty DragDropHelper list with tag items and a Copy effect changes a quick
        /// tag; a missing or empty list goes to MainView, and the target is passed as null when it
        /// is not a QuickTag.
        /// </summary>
        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.Data != null)
            {
                IList dragOriginalData = e.Data.GetData(typeof(DragDropHelper)) as IList;

                if (dragOriginalData != null && dragOriginalData.Count > 0)
                {
                    var tagItems = dragOriginalData.OfType<IImageVideoTagItem>();
                    if (!tagItems.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
                    {
                        string tagNameForRepl = tagItems.First().TagName;
                        CommonQuickTags.Instance.ReplaceQuickTag(tagNameForRepl, targetItem as QuickTag);
                    }
                }
                else
                {
                    MainView.Drop(e, -1, null);
                }
            }
        }

        /// <summary>
        /// Null or empty names do nothing; otherwise the media info view model is fetched from the
        /// composition container on each call and applies the tag.
        /// </summary>
        public virtual void ApplyQuickTagToSelectedItems(string tagName)
        {
            if(string.IsNullOrEmpty(tagName))
            {
                return;
            }
            var imageVideoManagerExport = CompositionHelper.Default.Container.GetExport<IMediaInfoViewModel>();
            imageVideoManagerExport.Value.ApplyQuickTag(tagName, null);
        }
    }
}
