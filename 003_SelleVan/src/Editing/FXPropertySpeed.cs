/*
 * Speed effect property that adds a track fill mode and a linked-audio behavior to the base effect
 * property, both seeded from the effect configuration. A change through either public setter
 * records an undo entry before the field changes and then raises a change notification. Cloning,
 * value syncing and serialization all carry these two values across.
 */
using SelleVan.Common;
using SelleVan.Editing.Serialization;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing;

public class FXPropertySpeed : FXProperty
{
	private TrackOperateMode _fillMode = EditingSolution.Configuration.Effect.TrackOperateMode;

	private LinkedAudioBehavior _linkedAudioBehavior = EditingSolution.Configuration.Effect.LinkedAudioBehavior;

	public TrackOperateMode FillMode
	{
		get
		{
			return _fillMode;
		}
		set
		{
			if (_fillMode != value)
			{
				ObjectUndoUnit.SetProperty(this, "FillMode", _fillMode, value);
				_fillMode = value;
				NotifyPropertyChanged("FillMode");
			}
		}
	}

	public LinkedAudioBehavior LinkedAudioBehavior
	{
		get
		{
			return _linkedAudioBehavior;
		}
		set
		{
			if (_linkedAudioBehavior != value)
			{
				// Only a real change marks the behavior as user-changed, while the internal setter
				// below does the undo recording and notification, so internal code can set the
				// value without raising this flag.
				IsLinkedAudioBehaviorChanged = true;
				LinkedAudioBehaviorInternal = value;
			}
		}
	}

	public LinkedAudioBehavior LinkedAudioBehaviorInternal
	{
		get
		{
			return LinkedAudioBehavior;
		}
		internal set
		{
			// Unlike the public setter, this has no equality check, so undo is recorded on each
			// call; the notification uses the public property name so bindings on
			// LinkedAudioBehavior refresh.
			ObjectUndoUnit.SetProperty(this, "LinkedAudioBehaviorInternal", _linkedAudioBehavior, value);
			_linkedAudioBehavior = value;
			NotifyPropertyChanged("LinkedAudioBehavior");
		}
	}

	internal bool IsLinkedAudioBehaviorChanged { get; set; }

	public bool IsAutoFillGap { get; set; }

	public FXPropertySpeed()
	{
		_type = FXPropertyType.Speed;
	}

	protected FXPropertySpeed(FXPropertySpeed from)
		: base(from)
	{
		_type = FXPropertyType.Speed;
		_fillMode = from._fillMode;
		_linkedAudioBehavior = from._linkedAudioBehavior;
		IsLinkedAudioBehaviorChanged = from.IsLinkedAudioBehaviorChanged;
		IsAutoFillGap = from.IsAutoFillGap;
	}

	internal override void SyncValueFrom(FXProperty property)
	{
		// Going through the public setters means each differing value leaves an undo entry and
		// sets the change flag; the cast throws if a property of another type is passed.
		FXPropertySpeed speedProperty = (FXPropertySpeed)property;
		FillMode = speedProperty.FillMode;
		LinkedAudioBehavior = speedProperty.LinkedAudioBehavior;
	}

	internal override void SyncToNee()
	{
	}

	internal override void LoadFromNee()
	{
	}

	public override object Clone()
	{
		return new FXPropertySpeed(this);
	}

	internal override void Serialize(Serialization.FXProperty property)
	{
		base.Serialize(property);
		if (property is Serialization.FXPropertySpeed speedProperty)
		{
			speedProperty.FillMode = FillMode;
			speedProperty.LinkedAudioBehavior = LinkedAudioBehavior;
		}
	}

	internal override void Deserialize(Serialization.FXProperty property)
	{
		base.Deserialize(property);
		if (property is Serialization.FXPropertySpeed speedProperty)
		{
			FillMode = speedProperty.FillMode;
			LinkedAudioBehavior = speedProperty.LinkedAudioBehavior;
		}
	}
}
