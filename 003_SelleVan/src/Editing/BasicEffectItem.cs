/*
 * Represents a built-in effect on a timeline item whose name is fixed once the constructor sets
 * it, because the Name setter ignores every value. Changing the visibility of any effect other
 * than a Custom one also resets its effect property configuration through ItemHelper, using the
 * new visible state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MotionTracker.MTResources;
using NEEPro;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing.Internal;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using DataModel = SelleVan.Common.DataModel;

namespace SelleVan.Editing
{
	internal sealed class BasicEffectItem : EffectItem
	{
		public override string Name
		{
			get{return base.Name;}
			set{/*Name of basic videoEffect shouldn't be changed*/}
		}

		public override bool IsVisible
		{
			get{ return base.IsVisible; }
			set
			{
				// Assigning the current value again does nothing, so the reset below runs only on
				// a real change.
				if (IsVisible != value)
				{
					base.IsVisible = value;

					if ( EffectType != EffectType.Custom )
					{
						ItemHelper.ResetBasicEffectFxPropertyConfig(value, this);
					}
				}
			}
		}

		internal BasicEffectItem(AssetId assetID, Guid neeGuid, long startTime, long duration, double frameRate, string name, EffectType effectType)
			: base(assetID, neeGuid, startTime, duration, frameRate)
		{
			base.Name = name;
			EffectType = effectType;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
