/*
 * Represents a timeline track that holds video effects and is mirrored by an engine-side
 * ITimelineEffectTrack, which may be a COM object. The track keeps the engine track's name in step
 * with its own. When it has no stored name, it builds one from Index. The move methods ask the
 * parent Timeline to reorder the engine tracks of two effect items and then raise a timeline
 * change. ClearAll and Dispose release the engine track and drop the reference. Height, user
 * height and visibility are fixed values in this class, and derived tracks may override the
 * virtual members.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using MotionTracker.MTResources;
using NEEPro;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
	public class EffectTrack : Track, IDisposable
	{
		private int _index;
		/// <summary>
		/// Stays null until NeEffectTrack is assigned. Several members check for null and skip
		/// their engine-side step when it is missing.
		/// </summary>
		protected ITimelineEffectTrack _neEffectTrack;
		private EffectItem _SelectedEffect;
		private bool _disposed;

		public override AssetType SupportedItemAssetTypes
		{
			get { return AssetType.VideoEffect; }
		}
		
		public override TrackType Type
		{
			get
			{
				return TrackType.Effect;
			}
		}

		public ITimelineEffectTrack NeEffectTrack
		{
			get { return _neEffectTrack; }

			set
			{
				_neEffectTrack = value;
				if (_neEffectTrack != null)
				{
					// Copies the current Name into the engine track when one is attached. That
					// Name may be the default generated from Index.
					_neEffectTrack.Name = Name;
				}
			}
		}

		public EffectItem SelectedEffectItem
        {
            get { return _SelectedEffect; }
            set { _SelectedEffect = value;}
        }

		public virtual bool IsFixedArea
		{
			get{return false;}
			set{}
		}

		public virtual bool IsEffectsVisible
		{
			get{ return false; }
		}

		public override bool IsItemsVisible
		{
			get { return base.IsItemsVisible; }
			set
			{
				//Out editingtrack don't have an effectTrackInterface on NEE
				if (_neEffectTrack == null)
					return;

				// Reached only when an engine track exists, so a track without one never changes
				// its items' visibility.
				base.IsItemsVisible = value;
			}
		}

		public EffectTrack(string name, int index)
			: base(name)
		{
			_index = index;
		}

		/// <summary>
		/// itemType is not stored, so Index keeps its default of 0 and the generated name ends in "
		/// 0".
		/// </summary>
		public EffectTrack(string name, MediaTypes itemType)
			: base(name)
		{
		}

		public override string Name
		{
			get
			{
				if (!String.IsNullOrEmpty(base.Name))
				{
					return base.Name;
				}
				// Builds a default name from the localized prefix and the index; for example,
				// index 2 gives the prefix followed by " 2". The invariant culture keeps the
				// digits the same in every locale.
				return Strings.EditingVideo + " " +
					Index.ToString(CultureInfo.InvariantCulture);
			}

			set
			{
				// This compares against the getter, so assigning a string equal to the generated
				// default is a no-op and the stored name stays empty.
				if (Name != value)
				{
					base.Name = value;
					if (_neEffectTrack != null)
					{
						_neEffectTrack.Name = value;
					}
				}
			}
		}

		public override TrackHeight Height
		{
			get { return TrackHeight.Medium;}
		}

		public override double UserDefinedHeight
		{
			get { return 0.0;}
		}

		public override bool IsVisible
		{
			get { return true; }
		}

		internal int Index
		{
			get { return _index; }

			set
			{
				if (_index != value)
				{
					_index = value;
					// Raises a change for Name because a track without a stored name shows a
					// generated name that depends on the index.
					NotifyPropertyChanged("Name");
				}
			}
		}

	    public override bool IsSelected
	    {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
	    }

		public void MoveEffectUpper(EffectItem srcItem, EffectItem dstItem)
		{
			Timeline timeline = FindParent<Timeline>();
			if (timeline != null)
			{
				// The engine tracks are reordered only when the source item has one, but the
				// timeline change notification below is raised in either case.
				if (srcItem.NeEffectTrack != null)	timeline.NeeTrackMoveUpper(srcItem.NeEffectTrack, dstItem.NeEffectTrack);
				timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
			}
		}

		public void MoveEffectBelow(EffectItem srcItem, EffectItem dstItem)
		{
			Timeline timeline = FindParent<Timeline>();
			if (timeline != null)
			{
				if (srcItem.NeEffectTrack != null) timeline.NeeTrackMoveBelow(srcItem.NeEffectTrack, dstItem.NeEffectTrack);
				timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
			}
		}

		public void CreateEffectBelow(EffectItem srcItem, EffectItem dstItem)
		{
			Timeline timeline = FindParent<Timeline>();
			// Unlike the two move methods, this raises no timeline change notification.
			if (timeline != null && srcItem.NeEffectTrack != null)
				timeline.NeeTrackMoveBelow(srcItem.NeEffectTrack, dstItem.NeEffectTrack);
		}

		public virtual void RemoveTrakcerData(double startPos, double endPos) { }

		public virtual IList<ITimelineEffectTrack> AttachedNeEffectTracks
		{
			get { return null; }
		}

		public virtual void ClearAll()
		{
			if ( _neEffectTrack != null )
			{
				// Only a real COM object is released; the field is cleared either way. ClearAll
				// does not mark the track disposed, so a new engine track can be assigned
				// afterwards.
				if (Marshal.IsComObject(_neEffectTrack)) Marshal.ReleaseComObject(_neEffectTrack);
				_neEffectTrack = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The release runs at most once. _disposed is set even when no engine track was
			// attached, so later calls do nothing.
			if ( !_disposed && _neEffectTrack != null )
			{
				if (Marshal.IsComObject(_neEffectTrack)) Marshal.ReleaseComObject(_neEffectTrack);
				_neEffectTrack = null;
			}
			_disposed = true;
		}
	}
}
