/*
 * Wraps a timeline effect created by AddPanAndZoomEffect so its pan-and-zoom mode and speed can be
 * set; both setters read a property, change it and write it back to the effect's property sets.
 */
using System;
using NeFX.Interop;
using NEE;
using NFX;

namespace Elnolin.DataModel
{
	public sealed class PanAndZoomEffect
	{
		public static readonly Guid Id = new Guid("C002C05C-9C9F-4d39-BEF3-DDAB1E536848");
		/// <summary>
		/// One entry for each value returned by Enum.GetValues for PanAndZoomEffectType.
		/// </summary>
		public static readonly int PropertySetCount = Enum.GetValues(typeof(PanAndZoomEffectType)).GetLength(0);
		private INeTimelineEffect timelineEffect;

		private PanAndZoomEffect()
		{
		}

		public PanAndZoomEffect(INeTimelineEffect effect)
		{
			timelineEffect = effect;
		}

		/// <summary>
		/// The enum's numeric value becomes the index of property 0 in the static property set.
		/// </summary>
		public void SetType(PanAndZoomEffectType type)
		{
			IFXStaticPropertySet propSet = timelineEffect.PropertyConfig.StaticPropertySet;
			IFXProperty panZoomMode = propSet.GetProperty(0);
			(panZoomMode as IFXPropertyEnum).Index = (int)type;
			propSet.SetProperty(0, panZoomMode);
		}

		/// <summary>
		/// Speeds outside 0 to 100 are ignored without error; accepted values go into property 0 of
		/// dynamic property set 0.
		/// </summary>
		public void SetSpeed(long speed)
		{
			if (speed >= 0 && speed <= 100)
			{
				IFXDynamicPropertySet propSet = (timelineEffect.PropertyConfig as IFXPropertyConfigEx).DynamicPropertyManager.GetDynamicPropertySet(0);
				IFXProperty speedValue = propSet.GetProperty(0);
				(speedValue as IFXPropertyLong).Value = (int)speed;
				propSet.SetProperty(0, speedValue);
			}
		}
	}
}
