/*
 * PttDvdItem is the base for DVD nodes built on a transcoder item configurator. When an item is
 * built, it reads the duration and unique id from metadata and records which transcoder options
 * the item supports. Update reads size, compressed size, quality range and enabled state back from
 * those options and raises change notifications. Enabled and Quality write changes into the
 * options. Update and UpdateSize can first recurse into child DVD items, so children are refreshed
 * before the parent works from them. Each COM options object fetched here is released after use.
 */
using System;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
	public class PttDvdItem : PttItem
	{
		/// <summary>
		/// This bit set is filled once in the constructor, and Update checks it to decide which
		/// options to query; it stays None when the item has no options object.
		/// </summary>
		[Flags]
		private enum SupportedOptions
		{
			None = 0,
			DisableStrategy = 0x01,
			Reducability = 0x02,
			UseItem = 0x04

		}

		private SupportedOptions _SupportedOptions;

		public PttDvdItem(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous) : base(configurator, parent, previous)
		{
			Duration = GetDuration(PttConfigurator);
			NMCoFoundationLib.INMCFConstStringVariantDictionary metaInfo = PttConfigurator.GetItemMetaInformation();
			UniqueId = metaInfo.GetValue("DvdItem.MetaData.Id").ToString();
			// The metadata dictionary is a COM object, so it is released as soon as the id has
			// been read.
			if (System.Runtime.InteropServices.Marshal.IsComObject(metaInfo)) System.Runtime.InteropServices.Marshal.ReleaseComObject(metaInfo);

			var options = PttConfigurator.GetItemOptions();
			if (options != null)
			{
				if (Helper.OptionsHelper.IsOptionSupported(options, Constants.Options.Reducibility))
				{
					_SupportedOptions |= SupportedOptions.Reducability;
				}
				if (Helper.OptionsHelper.IsOptionSupported(options, Constants.Options.DisableStrategy))
				{
					_SupportedOptions |= SupportedOptions.DisableStrategy;
				}
				if (Helper.OptionsHelper.IsOptionSupported(options, Constants.Options.UseItem))
				{
					_SupportedOptions |= SupportedOptions.UseItem;
				}

				if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
			}
		}

		protected override string GetItemDisplayName()
		{
			return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, Constants.MetaInfoMemberStrings.ITEM_NAME);
		}

		/// <summary>
		/// This returns 0 when the metadata read throws, so an item without a readable duration
		/// adds nothing to duration sums such as the media source's total.
		/// </summary>
		public static long GetDuration(INMTranscoderItemConfigurator configurator)
		{
			try
			{
				return MetadataHelper.GetMetaInfoLongValue(configurator, Constants.MetaInfoMemberStrings.ITEM_DURATION);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public override string Name { get; set; }

		/// <summary>
		/// These three quality values are filled only by Update. When the item has no reducibility
		/// option, all three are 1.0.
		/// </summary>
		private double _minQuality;
		private double _maxQuality;
		private double _curQuality;

		public override bool Enabled
		{
			get { return base.Enabled; }
			// The order matters here. The disable strategy is written to the transcoder first.
			// Then Update(false) re-reads the enabled state from the options, which can overwrite
			// _isEnabled with what the transcoder reports, and only then is ENABLED raised.
			set
			{
				SetDisableStrategy(!value);
				base.Enabled = value;
				Update(false);
				ReportPropertyChanged(Constants.Member.ENABLED);
			}
		}

		/// <summary>
		/// This only touches immediate children. It skips a child that already matches, so that
		/// child's setter does no transcoder writes or updates.
		/// </summary>
		public override void EnableAll(bool enable)
		{
			foreach (var child in this.ImmediateChildren().Where(o => o is PttItem))
			{
				if (child.Enabled != enable)
				{
					child.Enabled = enable;
				}
			}
		}

		/// <summary>
		/// When delete is true, the delete strategy is applied. When it is false, an existing
		/// strategy is removed, but only if one is set. Any exception is swallowed, so a failed
		/// write leaves the option unchanged and does not notify.
		/// </summary>
		public void SetDisableStrategy(bool delete)
		{
			try
			{
				var options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					var disableStrategy = Helper.OptionsHelper.GetSafeOption<INMTranscoderOptionDisableStrategy>(options, Constants.Options.DisableStrategy);
					if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);

					if (disableStrategy != null)
					{
						if (delete)
						{
							disableStrategy.ApplyDelete();
						}
						else if (disableStrategy.CurrentDisableStrategy != NMT_DisableStrategy.NMT_NO_DISABLE_STRATEGY)
						{
							disableStrategy.RemoveDisableStrategy();
						}

						if (System.Runtime.InteropServices.Marshal.IsComObject(disableStrategy)) System.Runtime.InteropServices.Marshal.ReleaseComObject(disableStrategy);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Children are sized first when recursive. Size comes from the item-size metadata, and
		/// only when an options object exists. A size of 0 disables the item through base.Enabled,
		/// which skips the transcoder disable strategy in the overridden setter.
		/// </summary>
		public void UpdateSize(bool recursive)
		{
			if (recursive)
			{
				foreach (var item in this.ImmediateChildren().Where(o => o is PttDvdItem))
				{
					((PttDvdItem)item).UpdateSize(true);
				}
			}

			try
			{
				var options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					Size = MetadataHelper.GetMetaInfoLongValue(PttConfigurator, Constants.MetaInfoMemberStrings.ITEM_SIZE);

					if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
				}

				if (Size == 0)
				{
					base.Enabled = false;
				}
			}
			catch (Exception)
			{
			}	
		}

		/// <summary>
		/// The silent flag suppresses the property notifications at the end. GetCompressionRatio
		/// uses it to refresh streams quietly.
		/// </summary>
		public virtual void Update(bool recursive, bool silent = false)
		{
			if (recursive)
			{
				foreach (var item in this.ImmediateChildren().Where(o => o is PttDvdItem))
				{
					((PttDvdItem)item).Update(true, silent);
				}
			}

			try
			{
				var options = PttConfigurator.GetItemOptions();
				if (options != null)
				{
					// With reducibility support, the option supplies the min, max and current
					// quality and both sizes.
					if ((_SupportedOptions & SupportedOptions.Reducability) != 0)
					{
						var red = options.GetOption(Constants.Options.Reducibility) as INMTranscoderOptionReducibility;

						red.GetReducibilityRange(out _minQuality, out _maxQuality, out _curQuality);
						Size = red.OriginalSize;
						CompressedSize = red.CompressedSize;
						if (System.Runtime.InteropServices.Marshal.IsComObject(red)) System.Runtime.InteropServices.Marshal.ReleaseComObject(red);
					}
					else
					{
						// Without reducibility support, the quality is fixed at 1.0 and both sizes
						// equal the metadata size, so this item cannot be compressed.
						_curQuality = _minQuality = _maxQuality = 1.0;
						Size = CompressedSize = MetadataHelper.GetMetaInfoLongValue(PttConfigurator, Constants.MetaInfoMemberStrings.ITEM_SIZE);
					}
					// The disable strategy decides first and use-item second. If the item supports
					// neither, the current enabled state is kept.
					bool enabled = _isEnabled;

					if ((_SupportedOptions & SupportedOptions.DisableStrategy) != 0)
					{
						var disable = options.GetOption(Constants.Options.DisableStrategy) as INMTranscoderOptionDisableStrategy;
						enabled = (disable.CurrentDisableStrategy == NMT_DisableStrategy.NMT_NO_DISABLE_STRATEGY);
						if (System.Runtime.InteropServices.Marshal.IsComObject(disable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(disable);
					}
					else if ((_SupportedOptions & SupportedOptions.UseItem) != 0)
					{
						var active = options.GetOption(Constants.Options.UseItem) as INMTranscoderOptionUseItem;
						enabled = (active.GetUseItem() == NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_ON);
						if (System.Runtime.InteropServices.Marshal.IsComObject(active)) System.Runtime.InteropServices.Marshal.ReleaseComObject(active);
					}
					if (enabled != _isEnabled)
					{
						_isEnabled = enabled;
						ReportPropertyChanged(Constants.Member.ENABLED);
					}

					if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
				}
			}
			catch (Exception)
			{
			}

			// For example, a min of 0.5 and a max of 1.0 makes the item both compressible and
			// quality-settable. Without reducibility all three values are 1.0, so both flags are
			// false.
			this.IsCompressable = _minQuality < 1.0;
			this.CanSetQuality = _minQuality < _maxQuality;
			
			// After a recursive update the descendants are already fresh, so the ratio recomputes
			// them only when this update was not recursive.
			this.CompressionRatio = GetCompressionRatio(!recursive);

			if (!silent)
			{
				ReportPropertyChanged(Constants.Member.QUALITY);
				ReportPropertyChanged(Constants.Member.QUALITY_MIN);
				ReportPropertyChanged(Constants.Member.QUALITY_MAX);
				ReportPropertyChanged(Constants.Member.COMPRESSION_RATIO);
				ReportPropertyChanged(Constants.Member.COMPRESSED_SIZE);
				ReportPropertyChanged(Constants.Member.SIZE);
				ReportPropertyChanged(Constants.Member.QUALITY_CAN_SET);
				ReportPropertyChanged(Constants.Member.QUALITY_IS_COMPRESSABLE);
			}
		}

		/// <summary>
		/// The ratio is taken over enabled video-stream descendants only. For example, sizes 1000
		/// and 3000 with compressed sizes 500 and 1500 give 2000/4000 = 0.5. It returns 0 when
		/// there are no enabled video streams or the total size is not positive.
		/// </summary>
		private double GetCompressionRatio(bool updateDescendants)
		{
			var list = this.Descendants().Where(a => a is PttDvdVideoStream && a.Enabled).Select(a => a as PttDvdItem);

			long size = 0;
			long compressedSize = 0;
			foreach (var stream in list)
			{
				if (updateDescendants)
				{
					stream.Update(false, true);
				}

				size += stream.Size;
				compressedSize += stream.CompressedSize;
			}

			if (size <= 0)
			{
				return 0;
			}
			return (double)compressedSize / size;
		}




		public bool CanSetQuality { get; private set; }
		public bool IsCompressable { get; private set; }
		/// <summary>
		/// The getter returns the value cached by the last Update. The setter writes the
		/// reducibility only when CanSetQuality is true. It neither refreshes _curQuality nor
		/// notifies, so the new value shows only after Update runs.
		/// </summary>
		public double Quality
		{
			get
			{
				return _curQuality;
			}
			set
			{
				if (CanSetQuality)
				{
					try
					{
						var options = PttConfigurator.GetItemOptions();
						if (options != null)
						{
							var red = Helper.OptionsHelper.GetSafeOption<INMTranscoderOptionReducibility>(options, Constants.Options.Reducibility);
							if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
							if (red != null)
							{
								red.Reducibility = value;
								if (System.Runtime.InteropServices.Marshal.IsComObject(red)) System.Runtime.InteropServices.Marshal.ReleaseComObject(red);
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		public double MinQuality
		{
			get { return _minQuality; }
		}

		public double MaxQuality
		{
			get { return _maxQuality; }
		}


		/// <summary>
		/// This setter is public. The media source overwrites it with the transcoder's estimated
		/// output size.
		/// </summary>
		public long CompressedSize { get; set; }
		public double CompressionRatio { get; private set; }
	}
}
