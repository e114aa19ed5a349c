/*
 * Holds one effect's list of FXProperty objects together with a normalized position between 0 and
 * 1. The static loaders build a set from an engine IPropertySet, turning each index into an
 * FXProperty subclass chosen by a type-name suffix and subscribing to its change events. When a
 * property changes, FXProperty_PropertyChanged pushes it back to the engine, flags the owning
 * EffectItem and raises "Static" or "Dynamic". Keyframe support and the interpolation method are
 * derived from the properties. Undo history and serialization are passed on to the properties
 * index by index, so list order must match between the set and the stored data.
 */
using System;
using NEEPro;
using System.Collections.Generic;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;
using System.ComponentModel;
using SelleVan.Editing.Serialization;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
    public class PropertySet : DataModel, IUndoableObject, IDisposable
    {
        /// <summary>
        /// The visual item that owns this effect. IsKeyFrameSupport reads it for the
        /// PillarBoxFiller check, and the change handler casts it to EffectItem to flag property
        /// changes.
        /// </summary>
        internal VisualItem EffectItem
        {
            get { return _effectItem; }
            set { _effectItem = value; }
        }

        private VisualItem _effectItem                               = null;

        private List<FXProperty> _properties                         = new List<FXProperty>();

        /// <summary>
        /// contains the attribute of FXProperty.
        /// </summary>
        public List<FXProperty> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Normalized position of the set; every loader rejects values outside [0, 1]. The setter
        /// does nothing on a read-only set and raises no change notification.
        /// </summary>
        private double _position                                     = 0.0;

        public double Position
        {
            get { return _position; }
            set
            {
                if (IsReadOnly) return;

                if (_position != value)
                {
                    _position = value;
                }
            }
        }

        private bool _disposed                                       = false;

        /// <summary>
        /// Null until IsKeyFrameSupport is first read. After that the cached answer is returned
        /// every time, so properties added later do not change it.
        /// </summary>
        private bool? _isKeyFrameSupprot = null;

        /// <summary>
        /// Current property set support create keyfram or not
        /// </summary>
        internal bool IsKeyFrameSupport
        {
            get
            {
                if (_isKeyFrameSupprot != null && _isKeyFrameSupprot.HasValue)
                {
                    return _isKeyFrameSupprot.Value;
                }

                //hard code for PillarBoxFiller filter not to support keyframe.
                if (null != EffectItem && ((EffectItem)EffectItem).NeeGuid == EffectGuids.PillarBoxFiller)
                {
                    _isKeyFrameSupprot = false;
                    return false;
                }

                // Any non-static property makes the set keyframeable. An empty list or an
                // all-static list gives false, and that result is cached as well.
                foreach (FXProperty property in _properties)
                {
                    if (!property.IsStaticProperty)
                    {
                        _isKeyFrameSupprot = true;
                        return true;
                    }
                }

                _isKeyFrameSupprot = false;
                return false;
            }
        }

        internal InterpolateMethod InterpolateMethod
        {
            get
            {
                // While the field is None, each read takes the numerically largest
                // InterpolateMethod among the properties and stores it. If every property is None,
                // the scan runs again on every read.
                if (InterpolateMethod.None == _interplateMethod && _properties.Count > 0)
                {
                    for (int i = 0; i < _properties.Count; i++)
                    {
                        if (_properties[i].InterpolateMethod > _interplateMethod)
                        {
                            _interplateMethod = _properties[i].InterpolateMethod;
                        }
                    }
                }
                return _interplateMethod;
            }
            // Setting the method stores it and pushes the same value to every current property.
            set
            {
                _interplateMethod = value;

                foreach (FXProperty property in _properties)
                {
                    property.InterpolateMethod = value;
                }
            }
        }

        private InterpolateMethod _interplateMethod                  = InterpolateMethod.None;

        /// <summary>
        /// Supported Interpolate Methods of FXProperties in this PropertySet.
        /// </summary>
        internal InterpolateMethod SupportedInterpolateMethods
        {
            get
            {
                // Returns None when keyframes are unsupported. The first Long, Double, Position or
                // Scale property returns all three methods at once. A Color property sets
                // Jump|Linear but the loop continues, so a later numeric property can still widen
                // it: [Color, Double] gives Jump|Linear|Bezier, [Bool, Color] gives Jump|Linear,
                // and [Bool] gives None.
                InterpolateMethod ret = InterpolateMethod.None;
                if (IsKeyFrameSupport)
                {
                    foreach (FXProperty p in _properties)
                    {
                        switch (p.Type)
                        {
                            case FXPropertyType.Long:
                            case FXPropertyType.Double:
                            case FXPropertyType.Position:
                            case FXPropertyType.Scale:
                                ret = (InterpolateMethod.Jump | InterpolateMethod.Linear | InterpolateMethod.Bezier);
                                return ret;

                            case FXPropertyType.Color:
                                ret = (InterpolateMethod.Jump | InterpolateMethod.Linear);
                                break;
                        }
                    }
                }
                return ret;
            }
        }

        internal bool IsReadOnly
        {
            get;
            private set;
        }

        internal bool IsModified
        {
            get
            {
                // True as soon as any property reports a change; an empty list gives false.
                foreach (FXProperty property in _properties)
                {
                    if (property.IsModified)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Protected, so instances come from the static loaders and from Clone.
        /// </summary>
        protected PropertySet()
        {
        }

        internal PropertySet Clone()
        {
            // The clone is writable. Its InterpolateMethod is assigned while its list is still
            // empty, so at that point the setter only stores the field. Each copied property is
            // then wired to the clone's change handler.
            PropertySet clone = new PropertySet();
            clone.IsReadOnly = false;
            clone.EffectItem = this.EffectItem;
            clone.InterpolateMethod = this.InterpolateMethod;
            clone.Position = this.Position;

            foreach (FXProperty property in this.Properties)
            {
                FXProperty cpProperty = (FXProperty)property.Clone();
                cpProperty.PropertySet = this;
                cpProperty.PropertyChanged += new PropertyChangedEventHandler(
                    clone.FXProperty_PropertyChanged);
                clone.Properties.Add(cpProperty);
            }

            return clone;
        }

        internal void CopyFrom(PropertySet propertySet)
        {
            // The copy is skipped entirely when the counts differ. Otherwise values are copied
            // index by index, and only where both sides have the same type, so a mismatched slot
            // keeps its current value.
            if (_properties.Count != propertySet.Properties.Count)
                return;

            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].Type == propertySet.Properties[i].Type)
                {
                    _properties[i].SyncValueFrom(propertySet.Properties[i]);
                }
            }

            // Assigns the field directly, which bypasses the setter's push of the method to each
            // property.
            _interplateMethod = propertySet.InterpolateMethod;
        }

        internal void CopyStaticFrom(PropertySet propertySet)
        {
            // Same count rule as CopyFrom, but only static properties take values. IsProportion is
            // copied for every scale property whether static or not, on the assumption that the
            // source holds a scale property at the same index.
            if (_properties.Count != propertySet.Properties.Count)
                return;

            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].Type == propertySet.Properties[i].Type && _properties[i].IsStaticProperty)
                {
                    _properties[i].SyncValueFrom(propertySet.Properties[i]);
                }
                if (_properties[i] is FXPropertyScale)
                {
                    (_properties[i] as FXPropertyScale).IsProportion = (propertySet.Properties[i] as FXPropertyScale).IsProportion;
                }
            }
        }

        internal void RemoveSelf()
        {
        }

        /// <summary>
        /// Add property set to timelineEffect when new effect insert
        /// </summary>
        internal void AddSelf()
        {
            // Pushes each property's current value to the engine, for example when the effect is
            // newly inserted.
            foreach (FXProperty property in _properties)
            {
                property.SyncToNee();
            }
        }

        /// <summary>
        /// Chooses the FXProperty subclass for one engine index. With no override, the engine
        /// default's variant type picks the suffix, and LONGLONG is mapped to Double. An override
        /// replaces it; "Long" over a DOUBLE default also marks the property for percent-to-float
        /// conversion.
        /// </summary>
        private void AddFXProperty(uint index, IPropertySet nePropertySet,string defaultTypeStr = "")
        {
            IProperty neProperty = nePropertySet.GetProperty(index);

            string typeStr = "";
            bool longTyePercent = false;
            if (string.IsNullOrEmpty(defaultTypeStr))
            {
                switch (neProperty.Default.type)
                {
                    case TLVariantType.TL_VTYPE_LONG:
                        typeStr = "Long";
                        break;
                    case TLVariantType.TL_VTYPE_DOUBLE:
                    case TLVariantType.TL_VTYPE_LONGLONG:
                        typeStr = "Double";
                        break;
                    case TLVariantType.TL_VTYPE_RECT:
                        typeStr = "Rect";
                        break;
                    case TLVariantType.TL_VTYPE_POINT:
                        typeStr = "Position";
                        break;
                    case TLVariantType.TL_VTYPE_BOOL:
                        typeStr = "Bool";
                        break;
                    case TLVariantType.TL_VTYPE_COLOR:
                        typeStr = "Color";
                        break;
                }
            }
            else
            {
                typeStr = defaultTypeStr;
                if (neProperty.Default.type == TLVariantType.TL_VTYPE_DOUBLE && defaultTypeStr == "Long")
                {
                    longTyePercent = true;
                }
            }

            // The suffix is appended to FXProperty's full type name, so "Color" looks up
            // FXPropertyColor in the same namespace. If the type or the instance cannot be made,
            // the index is skipped without error.
            Type fxPropertyType = Type.GetType(typeof(FXProperty)?.ToString() + typeStr);
            if (null == fxPropertyType)
                return;

            FXProperty property = Activator.CreateInstance(fxPropertyType) as FXProperty;
            if (null == property)
                return;


            // The owner is set before LoadValue. The handler is attached after it, so any
            // notification raised while loading the engine value does not reach this set.
            property.PropertySet = this;
            if (longTyePercent && property is FXPropertyLong)
            {
                (property as FXPropertyLong).PercentToFloat = true;
            }
            property.LoadValue(index, nePropertySet);
            property.PropertyChanged += new PropertyChangedEventHandler(FXProperty_PropertyChanged);

            _properties.Add(property);
        }

        private void FXProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Syncing to the engine and flagging the effect happen only for a writable set and a
            // property that is attached. Outside undo/redo a hidden EffectItem is made visible
            // again, and IsEffectPropertyChanged is set in every case.
            FXProperty fxProperty = sender as FXProperty;
            if (fxProperty != null)
            {
                if (!IsReadOnly && null != fxProperty.FXPropertySet)
                {
                    fxProperty.SyncToNee();

                    if (null != _effectItem)
                    {
                        if (_effectItem is EffectItem)
                        {
                            if (!UndoHistory.IsInUndoRedo
                                && !((EffectItem)_effectItem).IsVisible)
                            {
                                ((EffectItem)_effectItem).IsVisible = true;
                            }
                            ((EffectItem)_effectItem).IsEffectPropertyChanged = true;
                        }
                    }
                }

                // The Static/Dynamic notification is raised even on a read-only set. IsProportion
                // and InterpolateMethod changes count as static edits, even on a keyframed
                // property.
                if (fxProperty.IsStaticProperty || (e.PropertyName == "IsProportion") || (e.PropertyName == "InterpolateMethod"))
                {
                    NotifyPropertyChanged("Static");
                }
                else
                {
                    NotifyPropertyChanged("Dynamic");
                }
            }
        }

        internal void EmptyInvoke()
        {
            
        }

        /// <summary>
        /// Validates the position and the engine effect, then loads from the effect's own property
        /// set. It throws ArgumentException for a null effect or a position outside [0, 1].
        /// </summary>
        internal static PropertySet LoadropertySet(
            EffectType type,
            double position,
            ITimelineEffect neEffect,
            VisualItem item)
        {
            if (position < 0.0 || position > 1.0 || neEffect == null)
                throw new ArgumentException("LoadReadOnlyPropertySet");

            return LoadPropertySet(type, position,neEffect.GetPropertySet(),item);
        }

        /// <summary>
        /// Only Custom effects get properties; any other type returns an empty writable set. An
        /// exception part way through is logged, and the partly filled set is still returned.
        /// </summary>
        internal static PropertySet LoadPropertySet(
            EffectType type,
            double position,
            IPropertySet nePropertySet,
            VisualItem item)
        {
            if (position < 0.0 || position > 1.0 || nePropertySet == null)
                throw new ArgumentException("LoadReadOnlyPropertySet");

            PropertySet propertySet = new PropertySet();
            propertySet.IsReadOnly = false;
            propertySet.Position = position;
            propertySet.EffectItem = item;
            if (EffectType.Custom == type)
            {
                try
                {
                    if (null != nePropertySet)
                    {
                        uint index;
                        uint count = nePropertySet.Count;
                        for (index = 0; index < count; index++)
                        {
                            propertySet.AddFXProperty(index, nePropertySet, "");
                        }
                    }
                }
                catch (Exception e)
                {
                    NVTrace.ErrorOutput("Failed to load nee property set, exception:{0}", e.Message);
                }
            }
            return propertySet;
        }

        /// <summary>
        /// Same as LoadPropertySet, except that indexes 0 and 2 are forced to Long and index 1 to
        /// Bool. Later indexes use the engine type, so a count of 4 gives Long, Bool, Long, then
        /// whatever the engine reports for index 3.
        /// </summary>
        internal static PropertySet LoadImageEffectPropertySet(
            EffectType type,
            double position,
            IPropertySet nePropertySet,
            VisualItem item)
        {
            if (position < 0.0 || position > 1.0 || nePropertySet == null)
                throw new ArgumentException("LoadReadOnlyPropertySet");

            PropertySet propertySet = new PropertySet();
            propertySet.IsReadOnly = false;
            propertySet.Position = position;
            propertySet.EffectItem = item;
            if (EffectType.Custom == type)
            {
                try
                {
                    if (null != nePropertySet)
                    {
                        uint index;
                        uint count = nePropertySet.Count;
                        for (index = 0; index < count; index++)
                        {
                            if (0 == index || 2 == index)
                            {
                                propertySet.AddFXProperty(index, nePropertySet, "Long");
                            }
                            else if (1 == index)
                            {
                                propertySet.AddFXProperty(index, nePropertySet, "Bool");
                            }
                            else
                            {
                                propertySet.AddFXProperty(index, nePropertySet, "");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    NVTrace.ErrorOutput("Failed to load nee property set, exception:{0}", e.Message);
                }
            }
            return propertySet;
        }

        #region IUndoalbeObject implementation

        /// <summary>
        /// The history is read from the first property, giving null for an empty set. The setter is
        /// ignored on a read-only set and otherwise assigns the history to every property.
        /// </summary>
        public History UndoHistory
        {
            get
            {
                if (_properties.Count > 0)
                {
                    return _properties[0].UndoHistory;
                }

                return null;
            }
            set
            {
                if (IsReadOnly) return;

                foreach (FXProperty property in _properties)
                {
                    property.UndoHistory = value;
                }
            }
        }

        #endregion

        #region Serialization/Deserialization

        internal virtual void Serialize(EffectProperty effectProperty)
        {
            // Uses the getter, so a still-None method may be computed from the properties at this
            // point.
            effectProperty.InterpolateMethod = InterpolateMethod;

            // The array is sized to the property count. Types with no serializer case, such as
            // Rect, leave a null slot, which keeps indexes aligned for Deserialize. An empty set
            // leaves Properties unassigned.
            if (_properties.Count > 0)
            {
                effectProperty.Properties = new Serialization.FXProperty[_properties.Count];
                for (int i = 0; i < _properties.Count; i++)
                {
                    Serialization.FXProperty prop = null;
                    FXProperty fp = _properties[i];
                    switch (fp.Type)
                    {
                        case FXPropertyType.Bool:
                            prop = new Serialization.FXPropertyBool();
                            break;
                        case FXPropertyType.Color:
                            prop = new Serialization.FXPropertyColor();
                            break;
                        case FXPropertyType.Double:
                            prop = new Serialization.FXPropertyDouble();
                            break;
                        case FXPropertyType.Enum:
                            prop = new Serialization.FXPropertyEnum();
                            break;
                        case FXPropertyType.Frame:
                            prop = new Serialization.FXPropertyFrame();
                            break;
                        case FXPropertyType.Long:
                            prop = new Serialization.FXPropertyLong();
                            break;
                        case FXPropertyType.Position:
                            prop = new Serialization.FXPropertyPosition();
                            break;
                        case FXPropertyType.Scale:
                            prop = new Serialization.FXPropertyScale();
                            break;
                        case FXPropertyType.Text:
                            prop = new Serialization.FXPropertyText();
                            break;
                        case FXPropertyType.Speed:
                            prop = new Serialization.FXPropertySpeed();
                            break;
                    }

                    if (prop != null)
                    {
                        fp.Serialize(prop);
                        effectProperty.Properties[i] = prop;
                    }
                }
            }
        }

        internal virtual void Deserialize(EffectProperty effectProperty)
        {
            if (effectProperty != null
                && effectProperty.Properties != null)
            {
                // Goes through the setter, so every property first receives the stored method
                // before its own data is restored. Stored entries past the property count are
                // ignored, and a null input or a null Properties array changes nothing.
                InterpolateMethod = effectProperty.InterpolateMethod;

                for (int i = 0; i < effectProperty.Properties.Length; i++)
                {
                    // A slot is restored only when it exists, is not null and its type matches.
                    if (_properties.Count > i && effectProperty.Properties[i] != null
                        && _properties[i].Type == effectProperty.Properties[i].Type)
                    {
                        _properties[i].Deserialize(effectProperty.Properties[i]);
                    }
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
            }
            _disposed = true;
        }

        #endregion
    }
}
