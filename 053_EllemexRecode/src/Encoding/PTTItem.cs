/*
 * Base class for the nodes of a tree of transcoder items, each wrapping an
 * INMTranscoderItemConfigurator. The constructor links each node into the tree through parent,
 * first-child and sibling references. Most settings (enabled state, order, chapters, trim range,
 * crop, XMP metadata, chapter splitting, profile) are read and written through the configurator's
 * options object. That object is fetched fresh on each access and released right after use.
 * Failures are swallowed and the default value is returned. Enabling or disabling cascades down
 * the subtree and asks the root to re-estimate its output size, and Dispose tears the subtree down
 * from the children upward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Resources;
using System.Runtime.InteropServices;

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
	public abstract class PttItem : NotifyPropertyBase, IPttConfigurableItem, IItem, INotifyPropertyChanged, IDisposable, IMediaItem
	{
        /// <summary>
        /// Tree links. Only the constructor writes them, so a node's place in the tree is fixed
        /// once it is created. Children are reached from _firstChild by following _next.
        /// </summary>
        private PttItem _parent;
        private PttItem _next;
        private PttItem _previous;
        private PttItem _firstChild;
        /// <summary>
        /// Makes Dispose a no-op on a second call.
        /// </summary>
        protected bool _isDisposed = false;

        /// <summary>
        /// Starts true, and the constructor pushes this starting state to the transcoder's UseItem
        /// option.
        /// </summary>
        protected bool _isEnabled = true;
        protected bool _canChangeEnabled = true;

        /// <summary>
        /// Items must be created in sibling order, passing the previously created sibling as
        /// previous. The parent records only the first child it sees; later children are reachable
        /// only through the chain. Example: creating A, then B with previous A, then C with
        /// previous B, all under P, gives P.FirstChild = A, A.Next = B and B.Next = C.
        /// </summary>
        public PttItem(INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous)
        {
            _parent = parent;
            if (_parent != null && _parent.FirstChild == null)
            {
                _parent._firstChild = this;
            }

            _previous = previous;
            if (_previous != null)
            {
                _previous._next = this;
            }

            PttConfigurator = _configurator;

            // Syncs the transcoder's UseItem option with the starting _isEnabled value. Any
            // exception, including the one from a null configurator, is swallowed, so construction
            // always completes.
            try
            {
                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options != null)
                {
                    INMTranscoderOptionUseItem useItem = options.GetSafeOption<INMTranscoderOptionUseItem>("NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}");
                    if (useItem != null)
                    {
                        useItem.SetUseItem(_isEnabled ? NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_ON : NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_OFF);
                        // Every option object is released immediately after use with
                        // Marshal.ReleaseComObject. The IsComObject checks prevent the
                        // ArgumentException that call throws for objects that are not COM objects.
                        if (Marshal.IsComObject(useItem)) Marshal.ReleaseComObject(useItem);
                    }
                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                }
            }
            catch (Exception)
            {

            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Children are always disposed, whatever the flag. The configurator is released and
        /// cleared only when releaseManagedResources is true.
        /// </summary>
        protected virtual void Dispose(bool releaseManagedResources)
        {
            if (_isDisposed)
            {
                return;
            }

            // Each child disposes its own subtree before this node drops its configurator, so
            // teardown runs from the leaves upward.
            foreach (IItem child in Children)
            {
                ((IDisposable)child).Dispose();
            }

            if (releaseManagedResources && PttConfigurator != null)
            {
                if (Marshal.IsComObject(PttConfigurator)) Marshal.ReleaseComObject(PttConfigurator);
                PttConfigurator = null;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// The base item reports an empty crop. PttDvdTitle overrides this to read detected edges
        /// from its video stream.
        /// </summary>
        public virtual CropRect GetAutoDetectedCrop()
        {
            return new CropRect();
        }

		public INMTranscoderItemConfigurator PttConfigurator { get; set; }

		public virtual string Name { get; set; }

		public long Size { get; set; }

		public IItem Next { get { return _next; } }
		public IItem Parent { get { return _parent; } }
		public IItem Previous { get { return _previous; } }
		public IItem FirstChild { get { return _firstChild; } }
        /// <summary>
        /// A lazy walk from _firstChild along Next. It yields nothing when the node has no
        /// children.
        /// </summary>
        public IEnumerable<IItem> Children 
        {
            get
            {
                IItem child = _firstChild;
                while (child != null)
                {
                    yield return child;
                    child = child.Next;
                }
            }
        }
        
		public bool CanSetName { get; protected set; }

		public virtual bool Enabled
		{
			get
			{
				return this._isEnabled;
			}
			// Does nothing when the value is unchanged. Otherwise the subtree is updated first,
			// then the root is asked to re-estimate its size if it is an IMediaSource. Children
			// changed by the cascade do not trigger their own re-estimation.
			set
			{
				if (value != this._isEnabled)
				{
					this.SetEnabled(value);
                    IMediaSource mediaSource = GetRoot() as IMediaSource;
                    if (mediaSource != null) mediaSource.UpdateEstimatedSize();
				}
			}
		}

        public virtual bool CanChangeEnabled
        {
            get { return _canChangeEnabled; }
            // Only stored and announced. The Enabled setter does not consult it.
            set
            {
                if (value != _canChangeEnabled)
                {
                    _canChangeEnabled = value;
                    ReportPropertyChanged("CanChangeEnabled");
                }
            }
        }

        public bool IsRoot
        {
            get { return this.Parent == null; }
        }

		public virtual string UniqueId { get; protected set; }

		/// <summary>
		/// The order lives in the transcoder options, not in this object. The getter returns 0 when
		/// there is no configurator or no options.
		/// </summary>
		public virtual int Index
		{
			get
			{
				int index = 0;
				if (PttConfigurator != null)
				{
					INMTranscoderOptions itemOptions = PttConfigurator.GetItemOptions();
					if (itemOptions != null)
					{
						index = itemOptions.GetOrder();
						if (Marshal.IsComObject(itemOptions)) Marshal.ReleaseComObject(itemOptions);
					}
				}
				return index;
			}
			set
			{
				if (PttConfigurator != null)
				{
					INMTranscoderOptions itemOptions = PttConfigurator.GetItemOptions();
					if (itemOptions != null)
					{
						itemOptions.SetOrder(value);
						if (Marshal.IsComObject(itemOptions)) Marshal.ReleaseComObject(itemOptions);
					}
				}
				// Raised even when no configurator or options were available, so nothing was
				// stored.
				ReportPropertyChanged("Index");
			}
		}

	    /// <summary>
	    /// Calls SetEnabled on each PttItem among ImmediateChildren. SetEnabled calls EnableAll in
	    /// turn, so the whole subtree below follows. This node's own state is not touched.
	    /// </summary>
	    public virtual void EnableAll(bool enable)
		{
            foreach(var child in this.ImmediateChildren())
			{
				if (child is PttItem)
				{
					(child as PttItem).SetEnabled(enable);
				}
			}
		}

        /// <summary>
        /// Never returns null. A missing options object, a missing chapters option, a null result
        /// or any exception (including from a null PttConfigurator) gives an empty sequence.
        /// </summary>
        public IEnumerable<ChaptersHelper.Chapter> GetChapters()
        {
            try
            {
                IEnumerable<ChaptersHelper.Chapter> chapters = null;
                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options != null)
                {
                    INMTranscoderOptionChapters chapterOption = options.GetSafeOption<INMTranscoderOptionChapters>("NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}");
                    if (chapterOption != null)
                    {
                        chapters = chapterOption.GetChapters();
                        if (Marshal.IsComObject(chapterOption)) Marshal.ReleaseComObject(chapterOption);
                    }
                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);

                    if (chapters != null)
                    {
                        return chapters;
                    }
                }
            }
            catch (Exception) { }
            return Enumerable.Empty<ChaptersHelper.Chapter>();
        }

        /// <summary>
        /// Silently does nothing when the chapters option is unavailable or the call throws.
        /// </summary>
        public void SetChapters(IEnumerable<ChaptersHelper.Chapter> chapters)
        {
            try
            {
                INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                if (options != null)
                {
                    INMTranscoderOptionChapters chapterOption = options.GetSafeOption<INMTranscoderOptionChapters>("NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}");
                    if (chapterOption != null)
                    {
                        chapterOption.SetChapters(chapters);
                        if (Marshal.IsComObject(chapterOption)) Marshal.ReleaseComObject(chapterOption);
                    }
                    if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Children are updated before the equality check. Calling this with the value the node
        /// already has still forces that value onto the whole subtree.
        /// </summary>
        protected virtual void SetEnabled(bool value)
        {
            this.EnableAll(value);

            if (this._isEnabled != value)
            {
                try
                {
                    INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                    if (options != null)
                    {
                        INMTranscoderOptionUseItem useItem = options.GetSafeOption<INMTranscoderOptionUseItem>("NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}");
                        if (useItem != null)
                        {
                            useItem.SetUseItem(value ? NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_ON : NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_OFF);
                            if (Marshal.IsComObject(useItem)) Marshal.ReleaseComObject(useItem);
                        }
                        if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
                    }
                }
                catch (Exception)
                {

                }

                // Set after the transcoder write attempt, whether or not that write succeeded. The
                // managed state and the event therefore always reflect the requested value.
                this._isEnabled = value;
                this.ReportPropertyChanged("Enabled");
            }
        }

		/// <summary>
		/// The profile is applied only when the options support the generic profile option.
		/// PttDvdTitle extends this to its chapter children.
		/// </summary>
		public virtual void SetProfile(INMTranscoderProfileGeneric profile)
		{
			try
			{
				INMTranscoderOptions options = PttConfigurator.GetItemOptions();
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
		/// Climbs Parent links until one is null. A node without a parent is its own root.
		/// </summary>
		public IItem GetRoot()
		{
			IItem result;
			for (IItem parent = this;; parent = parent.Parent)
			{
				if (parent.Parent == null)
				{
					result = parent;
                    break;
                }
			}
			return result;
		}

		public long Duration { get; protected set; }
		
		public string StreamType { get; protected set; }

		/// <summary>
		/// Positions are stored as ticks (100 ns units), so a stored end of 50,000,000 becomes
		/// TimeSpan 00:00:05. When the range option is unsupported or the read fails, the freshly
		/// constructed TrimRange is returned.
		/// </summary>
		public TrimRange Trim
		{
			get
			{
				TrimRange trimRange = new TrimRange();
				try
				{
					INMTranscoderOptions options = PttConfigurator.GetItemOptions();
					if (options != null)
					{
						if (OptionsHelper.IsOptionSupported(options, "NMT.Option.Range..{90A21290-3F23-4786-A246-3D4C8E64AB30}"))
						{
							long startPosition = 0L;
							long endPosition = 0L;
							OptionsHelper.GetRange(options, ref startPosition, ref endPosition);
							trimRange.Start = TimeSpan.FromTicks(startPosition);
							trimRange.End = TimeSpan.FromTicks(endPosition);
						}
						if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
					}
				}
				catch (Exception)
				{

				}
				return trimRange;
			}
			set
			{
				// A null range is ignored rather than clearing the stored range.
				if (value == null)
				{
					return;
				}
				try
				{
					INMTranscoderOptions options = PttConfigurator.GetItemOptions();
					if (options != null)
					{
						if (OptionsHelper.IsOptionSupported(options, "NMT.Option.Range..{90A21290-3F23-4786-A246-3D4C8E64AB30}"))
						{
							OptionsHelper.SetRange(options, value.Start.Ticks, value.End.Ticks);
						}
						if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
					}
				}
				catch (Exception)
				{

				}
			}
		}

		/// <summary>
		/// A single helper serves both directions. In read mode the ref parameter lets
		/// OptionsHelper.GetCrop fill the caller's rect. In write mode the rect is passed through
		/// unchanged.
		/// </summary>
		private void GetSetCrop(ref CropRect rect, bool set)
		{
			try
			{
				INMTranscoderOptions options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					if (OptionsHelper.IsOptionSupported(options, "NMT.Option.Crop..{7CC64DC8-AA47-4825-9231-72CAD6B82E2A}"))
					{
						if (set)
						{
							OptionsHelper.SetCrop(options, rect);
						}
						else
						{
							OptionsHelper.GetCrop(options, ref rect);
						}
					}
					if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
				}
			}
			catch (Exception)
			{

			}
		}

		public CropRect Crop
		{
			get
			{
				// Returned as constructed when the crop option is unsupported or the read throws.
				CropRect rect = new CropRect();
				this.GetSetCrop(ref rect, false);
				return rect;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				this.GetSetCrop(ref value, true);
			}
		}

		/// <summary>
		/// Takes value by ref but only reads it. Unsupported options and exceptions are ignored.
		/// </summary>
		private void SetXMPMetaData(ref string value, NMT_XMP_IPTC_MetaData key)
		{
			try
			{
				INMTranscoderOptions options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					if (OptionsHelper.IsOptionSupported(options, "NMT.Option.XMPMetaData..{831EC07E-6BB1-45C5-B11B-1A67C7512F39}"))
					{
						OptionsHelper.SetXMPMetaData(options, key, value);
					}
					if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
				}
			}
			catch (Exception)
			{

			}
		}
		/// <summary>
		/// Leaves value as passed in when the XMP option is unsupported or the read throws. The
		/// properties below rely on this to return an empty string.
		/// </summary>
		private void GetXMPMetaData(ref string value, NMT_XMP_IPTC_MetaData key)
		{
			try
			{
				INMTranscoderOptions options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					if (OptionsHelper.IsOptionSupported(options, "NMT.Option.XMPMetaData..{831EC07E-6BB1-45C5-B11B-1A67C7512F39}"))
					{
						value = OptionsHelper.GetXMPMetaData(options, key);
					}
					if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
				}
			}
			catch (Exception)
			{

			}
		}
		/// <summary>
		/// Every XMP property follows the same pattern. The getter starts from an empty string, so
		/// a failed or unsupported read yields it. The setter ignores null, leaving the stored
		/// value untouched.
		/// </summary>
		public string XMP_AISystemUsed
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_AISystemUsed);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_AISystemUsed);
			}
		}
		/// <summary>
		/// Same pattern as XMP_AISystemUsed, keyed to the title field.
		/// </summary>
		public string XMP_Title
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Title);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Title);
			}
		}
		public string XMP_Description
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Description);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Description);
			}
		}
		public string XMP_Instruction
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Instruction);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Instruction);
			}
		}
		public string XMP_Source
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Source);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_Source);
			}
		}
		/// <summary>
		/// The date is passed through as a plain string. No parsing or formatting happens here.
		/// </summary>
		public string XMP_DateCreated
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_DateCreated);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_DateCreated);
			}
		}
		public string XMP_CreatorTool
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_CreatorTool);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_CreatorTool);
			}
		}
		public string XMP_DigitalSourceType
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_DigitalSourceType);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_DigitalSourceType);
			}
		}
		/// <summary>
		/// Same pattern as the other XMP properties, keyed to the AI system version field.
		/// </summary>
		public string XMP_AISystemVersionUsed
		{
			get
			{
				string value = "";
				GetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_AISystemVersionUsed);
				return value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				SetXMPMetaData(ref value, NMT_XMP_IPTC_MetaData.NMT_XMP_IPTC_MetaData_AISystemVersionUsed);
			}
		}
		/// <summary>
		/// Plain stored values. Unlike Crop, they are not written to the transcoder options here.
		/// </summary>
		public CropAspectRatio CropAspect { get; set; }
		public CropMode CropMode { get; set; }
		public int Rotate { get; set; }

		/// <summary>
		/// Stored in the transcoder options like Index. Reads false when there is no configurator
		/// or no options, and the setter raises its notification regardless.
		/// </summary>
		public bool IsSpliteByChapter
		{
			get
			{
				bool result = false;
				if (PttConfigurator != null)
				{
					INMTranscoderOptions itemOptions = PttConfigurator.GetItemOptions();
					if (itemOptions != null)
					{
						result = itemOptions.GetSpliteByChapter();
						if (Marshal.IsComObject(itemOptions)) Marshal.ReleaseComObject(itemOptions);
					}
				}
				return result;
			}
			set
			{
				if (PttConfigurator != null)
				{
					INMTranscoderOptions itemOptions = PttConfigurator.GetItemOptions();
					if (itemOptions != null)
					{
						itemOptions.SetSpliteByChapter(value);
						if (Marshal.IsComObject(itemOptions)) Marshal.ReleaseComObject(itemOptions);
					}
				}
				ReportPropertyChanged("IsSpliteByChapter");
			}
		}

		protected virtual string GetItemDisplayName()
		{
			return Name;
		}

	    /// <summary>
	    /// The constructor does not call this. It must be called after construction for a
	    /// subclass's GetItemDisplayName override to set Name; the base version just reassigns Name
	    /// to itself.
	    /// </summary>
	    public virtual void PostConstruct()
	    {
	        Name = GetItemDisplayName();
	    }

		/// <summary>
		/// LPCM and AC3 get dedicated resource strings. Every other format falls back to its
		/// localized enum description.
		/// </summary>
		protected static string GetFormatDisplayString(AudioEncoding format)
		{
			if (format == AudioEncoding.LPCM)
			{
				return StringLoader.Load("idsHDAudio");
			}
			if (format == AudioEncoding.AC3)
			{
				return StringLoader.Load("idsAC3");
			}
			return format.GetLocalizedDescription();
		}

		/// <summary>
		/// Example: 6 gives "5.1" and 8 gives "7.1". 4 gives "4" followed by the loaded suffix
		/// string, as do 0 and negative counts.
		/// </summary>
		protected static string GetChannelsDisplayString(int channels)
		{
			switch (channels)
			{
			case 1:
				return StringLoader.Load("idsMono");
			case 2:
				return StringLoader.Load("idsStereoShort");
			case 6:
				return "5.1";
			case 8:
				return "7.1";
			default:
				return channels.ToString() + StringLoader.Load("idsChannelSuffix");
			}
		}

	}
}
