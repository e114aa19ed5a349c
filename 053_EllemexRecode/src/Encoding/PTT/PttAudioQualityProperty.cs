/*
 * Exposes one audio quality value that forwards every read and write to one of two profile
 * properties, picked again on each access. The VBR quality property is used only when a bitrate
 * mode property was given, the profile supports the VBR quality key, and the current mode is
 * variable bitrate. In every other case the normal quality property is used. Because the choice is
 * made per call, changing the bitrate mode switches which stored quality this wrapper shows,
 * without rebuilding it.
 */
using System.Collections.Generic;
using NMTTranscoderLib;
using Ellemex.Utilities;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
	class PttAudioQualityProperty:EncoderPropertyBase<double>
	{
		private PttDoubleProperty _normalQuality;
		private PttDoubleProperty _vbrQuality;

		private IEncoderProperty<BitrateMode> _bitrateModeProperty;

		public PttAudioQualityProperty(INMProfilePropertyContainer container, IEncoderProperty<BitrateMode> bitrateModeProperty)
		{
			_normalQuality = new PttDoubleProperty(container, "NMT.AudioProperty.Quality");
			_vbrQuality = new PttDoubleProperty(container, "NMT.AudioProperty.VbrQuality");

			_bitrateModeProperty = bitrateModeProperty;
			IsReadOnly = false;
		}

		private PttDoubleProperty GetCurrentProperty()
		{
			// A null bitrate mode property, or a profile without the VBR key, always falls back to
			// the normal quality property.
			if (_bitrateModeProperty != null && _vbrQuality.IsSupported && _bitrateModeProperty.Value == BitrateMode.VariableBitRate)
			{
				return _vbrQuality;
			}
			else
			{
				return _normalQuality;
			}
		}

		public override double Value
		{
			get
			{
				PttDoubleProperty prop = GetCurrentProperty();
				if (prop == null)
				{
					return 0;
				}
				else
				{
					return prop.Value;
				}
			}
			set
			{
				// IsSupported here already delegates to the chosen property; the inner check also
				// respects that property's own read-only flag. Writes that fail either check are
				// dropped silently rather than raising an error.
				if (IsSupported && !IsReadOnly)
				{
					PttDoubleProperty prop = GetCurrentProperty();
					if (prop != null && prop.IsSupported && !prop.IsReadOnly)
					{
						prop.Value = value;
					}
				}
			}
		}

		public override SupportedValueRange<double> SupportedRange
		{
			get 
			{
				PttDoubleProperty prop = GetCurrentProperty();
				if (prop == null)
				{
					return null;
				}
				else
				{
					return prop.SupportedRange;
				}
			}
		}

		public override IEnumerable<double> SupportedValues
		{
			get
			{
				PttDoubleProperty prop = GetCurrentProperty();
				if (prop == null)
				{
					return null;
				}
				else
				{
					return prop.SupportedValues;
				}
			}
		}

		public override PropertyRestriction Restriction
		{
			get
			{
				PttDoubleProperty prop = GetCurrentProperty();
				if (prop == null)
				{
					return PropertyRestriction.Unsupported;
				}
				else
				{
					return prop.Restriction;
				}
			}
		}

		public override bool IsSupported
		{
			get
			{
				PttDoubleProperty prop = GetCurrentProperty();
				if (prop == null)
				{
					return false;
				}
				else
				{
					return prop.IsSupported;
				}
			}
		}

		public override bool SupportsValue(double value)
		{
			// Range membership is tested against the range of whichever property is current at
			// this moment; other restrictions are left to the base class.
			if (Restriction != PropertyRestriction.Range)
			{
				return base.SupportsValue(value);
			}
			return RangeHelpers.IsValueInRange(SupportedRange, value);
		}


	}
}
