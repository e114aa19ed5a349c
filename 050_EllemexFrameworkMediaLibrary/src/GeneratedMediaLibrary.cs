#define CODE_ANALYSIS

#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;

#endregion

namespace Ellemex.Framework.MediaLibrary
{
    #region Entities

    /// <summary>
    /// No Metadoc
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Place")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public partial class Place : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new Place object.
        /// </summary>
        public Place()
        {
        }

        #endregion
        #region Factory Method
        
        /// <summary>
        /// Create a new Place object.
        /// </summary>
        /// <param name="city">Initial value of the City property.</param>
        /// <param name="county">Initial value of the County property.</param>
        /// <param name="region">Initial value of the Region property.</param>
        /// <param name="stateDistrict">Initial value of the StateDistrict property.</param>
        /// <param name="state">Initial value of the State property.</param>
        /// <param name="country">Initial value of the Country property.</param>
        /// <param name="countryCode">Initial value of the CountryCode property.</param>
        /// <param name="displayName">Initial value of the DisplayName property.</param>
        /// <param name="placeType">Initial value of the PlaceType property.</param>
        public static Place CreatePlace(Entities context, string city, string county, string region, string stateDistrict, string state, string country, string countryCode, string displayName, long placeType)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }
            Place place = CreatePlace(0, displayName, displayName, placeType);
            place.City = city;
            place.County = county;
            place.Region = region;
            place.StateDistrict = stateDistrict;
            place.State = state;
            place.Country = country;
            place.CountryCode = countryCode;

            context.AddToPlace(place);
            context.MediaLibrary.Save(true);

            return place;
        }
        #endregion
        #region Primitive Properties
        public PlaceType PlaceTypeValue
        {
            get
            {
                return (PlaceType)PlaceType;
            }
        }

        public static void Delete(Place place)
        {
            if (place == null)
                throw new ArgumentNullException("place");

            Entities entities = place.Context;
            try
            {
                if (place.IsObjectAlive)
                {
                    object currentObject = entities.GetObjectByKey(place.EntityKey);
                    entities.DeleteObject(currentObject);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        public PlaceFile AddFile(long fileKey)
        {
            return PlaceFile.CreateNewPlaceFile(this, fileKey);
        }

        public static void RemoveFile(PlaceFile placeFile)
        {
            PlaceFile.Delete(placeFile);
        }

        #endregion
        /// <summary>
        /// Create a new Place object.
        /// </summary>
        /// <param name="pKPlace">Initial value of the PKPlace property.</param>
        /// <param name="originalName">Initial value of the OriginalName property.</param>
        /// <param name="displayName">Initial value of the DisplayName property.</param>
        /// <param name="placeType">Initial value of the PlaceType property.</param>
        public static Place CreatePlace(long pKPlace, string originalName, string displayName, long placeType)
        {
            Place place = new Place();
            place.PKPlace = pKPlace;
            place.OriginalName = originalName;
            place.DisplayName = displayName;
            place.PlaceType = placeType;
            return place;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKPlace
        {
            get
            {
                return _PKPlace;
            }
            set
            {
                if (_PKPlace != value)
                {
                    OnPKPlaceChanging(value);
                    ReportPropertyChanging("PKPlace");
                    _PKPlace = StructuralObject.SetValidValue(value, "PKPlace");
                    ReportPropertyChanged("PKPlace");
                    OnPKPlaceChanged();
                }
            }
        }
        private long _PKPlace;
        partial void OnPKPlaceChanging(long value);
        partial void OnPKPlaceChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                OnCityChanging(value);
                ReportPropertyChanging("City");
                _City = StructuralObject.SetValidValue(value, true, "City");
                ReportPropertyChanged("City");
                OnCityChanged();
            }
        }
        private string _City;
        partial void OnCityChanging(string value);
        partial void OnCityChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string County
        {
            get
            {
                return _County;
            }
            set
            {
                OnCountyChanging(value);
                ReportPropertyChanging("County");
                _County = StructuralObject.SetValidValue(value, true, "County");
                ReportPropertyChanged("County");
                OnCountyChanged();
            }
        }
        private string _County;
        partial void OnCountyChanging(string value);
        partial void OnCountyChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Region
        {
            get
            {
                return _Region;
            }
            set
            {
                OnRegionChanging(value);
                ReportPropertyChanging("Region");
                _Region = StructuralObject.SetValidValue(value, true, "Region");
                ReportPropertyChanged("Region");
                OnRegionChanged();
            }
        }
        private string _Region;
        partial void OnRegionChanging(string value);
        partial void OnRegionChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string StateDistrict
        {
            get
            {
                return _StateDistrict;
            }
            set
            {
                OnStateDistrictChanging(value);
                ReportPropertyChanging("StateDistrict");
                _StateDistrict = StructuralObject.SetValidValue(value, true, "StateDistrict");
                ReportPropertyChanged("StateDistrict");
                OnStateDistrictChanged();
            }
        }
        private string _StateDistrict;
        partial void OnStateDistrictChanging(string value);
        partial void OnStateDistrictChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                OnStateChanging(value);
                ReportPropertyChanging("State");
                _State = StructuralObject.SetValidValue(value, true, "State");
                ReportPropertyChanged("State");
                OnStateChanged();
            }
        }
        private string _State;
        partial void OnStateChanging(string value);
        partial void OnStateChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                OnCountryChanging(value);
                ReportPropertyChanging("Country");
                _Country = StructuralObject.SetValidValue(value, true, "Country");
                ReportPropertyChanged("Country");
                OnCountryChanged();
            }
        }
        private string _Country;
        partial void OnCountryChanging(string value);
        partial void OnCountryChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CountryCode
        {
            get
            {
                return _CountryCode;
            }
            set
            {
                OnCountryCodeChanging(value);
                ReportPropertyChanging("CountryCode");
                _CountryCode = StructuralObject.SetValidValue(value, true, "CountryCode");
                ReportPropertyChanged("CountryCode");
                OnCountryCodeChanged();
            }
        }
        private string _CountryCode;
        partial void OnCountryCodeChanging(string value);
        partial void OnCountryCodeChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string OriginalName
        {
            get
            {
                return _OriginalName;
            }
            set
            {
                OnOriginalNameChanging(value);
                ReportPropertyChanging("OriginalName");
                _OriginalName = StructuralObject.SetValidValue(value, false, "OriginalName");
                ReportPropertyChanged("OriginalName");
                OnOriginalNameChanged();
            }
        }
        private string _OriginalName;
        partial void OnOriginalNameChanging(string value);
        partial void OnOriginalNameChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                OnDisplayNameChanging(value);
                ReportPropertyChanging("DisplayName");
                _DisplayName = StructuralObject.SetValidValue(value, false, "DisplayName");
                ReportPropertyChanged("DisplayName");
                OnDisplayNameChanged();
            }
        }
        private string _DisplayName;
        partial void OnDisplayNameChanging(string value);
        partial void OnDisplayNameChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long PlaceType
        {
            get
            {
                return _PlaceType;
            }
            set
            {
                OnPlaceTypeChanging(value);
                ReportPropertyChanging("PlaceType");
                _PlaceType = StructuralObject.SetValidValue(value, "PlaceType");
                ReportPropertyChanged("PlaceType");
                OnPlaceTypeChanged();
            }
        }
        private long _PlaceType;
        partial void OnPlaceTypeChanging(long value);
        partial void OnPlaceTypeChanged();

        #endregion

    }

    #endregion

    #region EventArgs

    public class PlaceChangedEventArgs : EventArgs
    {
        internal PlaceChangedEventArgs(IEnumerable<Place> addedPlaces, IEnumerable<EntityWithModifications<Place>> modifiedPlaces, IEnumerable<Place> deletedPlaces)
        {
            Added = addedPlaces;
            Modified = modifiedPlaces;
            Deleted = deletedPlaces;
        }
        public IEnumerable<Place> Added { get; private set; }

        public IEnumerable<EntityWithModifications<Place>> Modified { get; private set; }

        public IEnumerable<Place> Deleted { get; private set; }

    }

    #endregion

    #region Helper Entities

    #endregion


    #region Entities

    /// <summary>
    /// No Metadoc
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="PlaceFile")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public partial class PlaceFile : EntityBase
    {
        public static PlaceFile CreateNewPlaceFile(Place place, long fileKey)
        {
            if (place == null)
            {
                throw new ArgumentNullException("place");
            }

            PlaceFile placeFile = CreatePlaceFile(0, place.PKPlace, fileKey, false);

            place.Context.AddToPlaceFile(placeFile);

            return placeFile;
        }

        public static void Delete(PlaceFile placeFile)
        {
            if (placeFile == null)
            {
                throw new ArgumentNullException("placeFile");

            }

            try
            {
                if (placeFile.IsObjectAlive)
                {
                    object currentObject = placeFile.Context.GetObjectByKey(placeFile.EntityKey);
                    placeFile.Context.DeleteObject(currentObject);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Create a new PlaceFile object.
        /// </summary>
        /// <param name="pKPlaceFile">Initial value of the PKPlaceFile property.</param>
        /// <param name="fKPlace">Initial value of the FKPlace property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        /// <param name="isMaster">Initial value of the IsMaster property.</param>
        public static PlaceFile CreatePlaceFile(long pKPlaceFile, long fKPlace, long fKFile, bool isMaster)
        {
            PlaceFile placeFile = new PlaceFile();
            placeFile.PKPlaceFile = pKPlaceFile;
            placeFile.FKPlace = fKPlace;
            placeFile.FKFile = fKFile;
            placeFile.IsMaster = isMaster;
            return placeFile;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKPlaceFile
        {
            get
            {
                return _PKPlaceFile;
            }
            set
            {
                if (_PKPlaceFile != value)
                {
                    OnPKPlaceFileChanging(value);
                    ReportPropertyChanging("PKPlaceFile");
                    _PKPlaceFile = StructuralObject.SetValidValue(value, "PKPlaceFile");
                    ReportPropertyChanged("PKPlaceFile");
                    OnPKPlaceFileChanged();
                }
            }
        }
        private long _PKPlaceFile;
        partial void OnPKPlaceFileChanging(long value);
        partial void OnPKPlaceFileChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKPlace
        {
            get
            {
                return _FKPlace;
            }
            set
            {
                OnFKPlaceChanging(value);
                ReportPropertyChanging("FKPlace");
                _FKPlace = StructuralObject.SetValidValue(value, "FKPlace");
                ReportPropertyChanged("FKPlace");
                OnFKPlaceChanged();
            }
        }
        private long _FKPlace;
        partial void OnFKPlaceChanging(long value);
        partial void OnFKPlaceChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKFile
        {
            get
            {
                return _FKFile;
            }
            set
            {
                OnFKFileChanging(value);
                ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                ReportPropertyChanged("FKFile");
                OnFKFileChanged();
            }
        }
        private long _FKFile;
        partial void OnFKFileChanging(long value);
        partial void OnFKFileChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsMaster
        {
            get
            {
                return _IsMaster;
            }
            set
            {
                OnIsMasterChanging(value);
                ReportPropertyChanging("IsMaster");
                _IsMaster = StructuralObject.SetValidValue(value, "IsMaster");
                ReportPropertyChanged("IsMaster");
                OnIsMasterChanged();
            }
        }
        private bool _IsMaster;
        partial void OnIsMasterChanging(bool value);
        partial void OnIsMasterChanged();

        #endregion
    }

    #endregion

    #region EventArgs

    public class PlaceFileChangedEventArgs : EventArgs
    {
        internal PlaceFileChangedEventArgs(IEnumerable<PlaceFile> addedPlaceFiles, IEnumerable<EntityWithModifications<PlaceFile>> modifiedPlaceFiles, IEnumerable<PlaceFile> deletedPlaceFiles)
        {
            Added = addedPlaceFiles;
            Modified = modifiedPlaceFiles;
            Deleted = deletedPlaceFiles;
        }
        public IEnumerable<PlaceFile> Added { get; private set; }

        public IEnumerable<EntityWithModifications<PlaceFile>> Modified { get; private set; }

        public IEnumerable<PlaceFile> Deleted { get; private set; }

    }

    #endregion

    #region Helper Entities

    #endregion


    #region Entities

    /// <summary>
    /// No Metadoc
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Property")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public partial class Property : EntityBase
    {
        #region Properties

        public const string ScopeSeparator = ":";
        object deserializedValue;

        #endregion

        /// <summary>
        /// Gets or sets a deserialized version of the <see cref="Value"/> field in case the <see cref="Property"/> was initialized with such an object
        /// </summary>
        public object Value
        {
            get
            {
                return deserializedValue ?? (deserializedValue = DeserializeFromStorage());
            }
            set
            {
                if (deserializedValue != value || deserializedValue == null)
                {
                    SerializeToStorage(value);
                    deserializedValue = value;
                }
            }
        }

        /// <summary>
        /// This static method retrieves a Property for a given scope / key pair
        /// </summary>
        /// <param name="context">Entities context of the scope / key pair</param>
        /// <param name="scope">Scope / namespace</param>
        /// <param name="key">Key of the value</param>
        /// <returns>True if a Property was found</returns>
        internal static bool TryGet(Entities context, string scope, string key, out Property property)
        {
            property = (from p in context.Property where (p.Scope == scope && p.Key == key) select p).FirstOrDefault();
            return property != null;
        }

        /// <summary>
        /// This static method retrieves a Property for a given scope / key pair, creating an empty one if none exists
        /// </summary>
        /// <param name="context">Database context</param>
        /// <param name="scope">Scope / namespace</param>
        /// <param name="key">Key of the value</param>
        /// <returns>Property object</returns>
        public static Property GetOrCreate(Entities context, string scope, string key)
        {
            if (context == null) throw new ArgumentNullException("context");

            Property property;
            if (!TryGet(context, scope, key, out property))
            {
                property = CreateProperty(0, scope, key, (int)ValueType.Null);
                context.AddToProperty(property);
                context.MediaLibrary.Save(true);
            }
            return property;
        }

        enum ValueType
        {
            Null = 0,
            Boolean = 1,
            Char = 2,
            Double = 3,
            Int16 = 4,
            Int32 = 5,
            Int64 = 6,
            Single = 7,
            UInt16 = 8,
            UInt32 = 9,
            UInt64 = 10,
            DateTime = 11,
            String = 12,
            Object = 13
        }

        object DeserializeFromStorage()
        {
            object result;
            switch ((ValueType)StorageType)
            {
                case ValueType.Null:
                    result = null;
                    break;
                case ValueType.Boolean:
                    result = BitConverter.ToBoolean(Storage, 0);
                    break;
                case ValueType.Char:
                    result = BitConverter.ToChar(Storage, 0);
                    break;
                case ValueType.Double:
                    result = BitConverter.ToDouble(Storage, 0);
                    break;
                case ValueType.Int16:
                    result = BitConverter.ToInt16(Storage, 0);
                    break;
                case ValueType.Int32:
                    result = BitConverter.ToInt32(Storage, 0);
                    break;
                case ValueType.Int64:
                    result = BitConverter.ToInt64(Storage, 0);
                    break;
                case ValueType.Single:
                    result = BitConverter.ToSingle(Storage, 0);
                    break;
                case ValueType.UInt16:
                    result = BitConverter.ToUInt16(Storage, 0);
                    break;
                case ValueType.UInt32:
                    result = BitConverter.ToUInt32(Storage, 0);
                    break;
                case ValueType.UInt64:
                    result = BitConverter.ToUInt64(Storage, 0);
                    break;
                case ValueType.DateTime:
                    result = new DateTime(BitConverter.ToInt64(Storage, 0));
                    break;
                case ValueType.String:
                    result = System.Text.Encoding.UTF8.GetString(Storage);
                    break;
                default:
                    using (var stream = new System.IO.MemoryStream(Storage))
                    {
                        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        try
                        {
                            result = formatter.Deserialize(stream);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                            result = null;
                        }
                    }
                    break;
            }
            return result;
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "newValue type is object. Must be casted to match GetBytes(string) signature.")]
        void SerializeToStorage(object newValue)
        {
            if (newValue == null)
            {
                StorageType = (int)ValueType.Null;
                Storage = new byte[0];
            }
            else if (newValue is bool)
            {
                StorageType = (int)ValueType.Boolean;
                Storage = BitConverter.GetBytes((bool)newValue);
            }
            else if (newValue is char)
            {
                StorageType = (int)ValueType.Char;
                Storage = BitConverter.GetBytes((char)newValue);

            }
            else if (newValue is double)
            {
                StorageType = (int)ValueType.Double;
                Storage = BitConverter.GetBytes((double)newValue);
            }
            else if (newValue is short)
            {
                StorageType = (int)ValueType.Int16;
                Storage = BitConverter.GetBytes((short)newValue);
            }
            else if (newValue is int)
            {
                StorageType = (int)ValueType.Int32;
                Storage = BitConverter.GetBytes((int)newValue);
            }
            else if (newValue is long)
            {
                StorageType = (int)ValueType.Int64;
                Storage = BitConverter.GetBytes((long)newValue);
            }
            else if (newValue is float)
            {
                StorageType = (int)ValueType.Single;
                Storage = BitConverter.GetBytes((float)newValue);
            }
            else if (newValue is ushort)
            {
                StorageType = (int)ValueType.UInt16;
                Storage = BitConverter.GetBytes((ushort)newValue);
            }
            else if (newValue is uint)
            {
                StorageType = (int)ValueType.UInt32;
                Storage = BitConverter.GetBytes((uint)newValue);
            }
            else if (newValue is ulong)
            {
                StorageType = (int)ValueType.UInt64;
                Storage = BitConverter.GetBytes((ulong)newValue);
            }
            else if (newValue is DateTime)
            {
                StorageType = (int)ValueType.DateTime;
                Storage = BitConverter.GetBytes(((DateTime)newValue).Ticks);
            }
            else if (newValue is string)
            {
                StorageType = (int)ValueType.String;
                Storage = System.Text.Encoding.UTF8.GetBytes((string)newValue);
            }
            else
            {
                StorageType = (int)ValueType.Object;
                using (var stream = new System.IO.MemoryStream())
                {
                    var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    formatter.Serialize(stream, newValue);
                    stream.Position = 0;
                    this.Storage = stream.ToArray();
                }
            }
        }

        #region Factory Method
        
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="pKProperty">Initial value of the PKProperty property.</param>
        /// <param name="scope">Initial value of the Scope property.</param>
        /// <param name="key">Initial value of the Key property.</param>
        /// <param name="storageType">Initial value of the StorageType property.</param>
        public static Property CreateProperty(long pKProperty, string scope, string key, int storageType)
        {
            Property property = new Property();
            property.PKProperty = pKProperty;
            property.Scope = scope;
            property.Key = key;
            property.StorageType = storageType;
            return property;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKProperty
        {
            get
            {
                return _PKProperty;
            }
            set
            {
                if (_PKProperty != value)
                {
                    OnPKPropertyChanging(value);
                    ReportPropertyChanging("PKProperty");
                    _PKProperty = StructuralObject.SetValidValue(value, "PKProperty");
                    ReportPropertyChanged("PKProperty");
                    OnPKPropertyChanged();
                }
            }
        }
        private long _PKProperty;
        partial void OnPKPropertyChanging(long value);
        partial void OnPKPropertyChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Scope
        {
            get
            {
                return _Scope;
            }
            set
            {
                OnScopeChanging(value);
                ReportPropertyChanging("Scope");
                _Scope = StructuralObject.SetValidValue(value, false, "Scope");
                ReportPropertyChanged("Scope");
                OnScopeChanged();
            }
        }
        private string _Scope;
        partial void OnScopeChanging(string value);
        partial void OnScopeChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                OnKeyChanging(value);
                ReportPropertyChanging("Key");
                _Key = StructuralObject.SetValidValue(value, false, "Key");
                ReportPropertyChanged("Key");
                OnKeyChanged();
            }
        }
        private string _Key;
        partial void OnKeyChanging(string value);
        partial void OnKeyChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        private byte[] Storage
        {
            get
            {
                return StructuralObject.GetValidValue(_Storage);
            }
            set
            {
                OnStorageChanging(value);
                ReportPropertyChanging("Storage");
                _Storage = StructuralObject.SetValidValue(value, true, "Storage");
                ReportPropertyChanged("Storage");
                OnStorageChanged();
            }
        }
        private byte[] _Storage;
        partial void OnStorageChanging(byte[] value);
        partial void OnStorageChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int StorageType
        {
            get
            {
                return _StorageType;
            }
            private set
            {
                OnStorageTypeChanging(value);
                ReportPropertyChanging("StorageType");
                _StorageType = StructuralObject.SetValidValue(value, "StorageType");
                ReportPropertyChanged("StorageType");
                OnStorageTypeChanged();
            }
        }
        private int _StorageType;
        partial void OnStorageTypeChanging(int value);
        partial void OnStorageTypeChanged();

        #endregion

    }

    #endregion

    #region Helper Entities

    #endregion


    #region Entities

    /// <summary>
    /// No Metadoc
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Share")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public partial class Share : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new Share object.
        /// </summary>
        public Share()
        {
        }

        #endregion
        #region Factory Method
        
        /// <summary>
        /// Create a new Share object.
        /// </summary>
        /// <param name="shareId">Initial value of the ShareId property.</param>
        /// <param name="mediaKind">Initial value of the ShareKind property.</param>
        public static Share CreateShare(Entities context, string shareId, string eMail, string shareLink, string shareDescription, int mediaKind)
        {
            if (context != null)
            {
                Share share = CreateShare(0, shareId, mediaKind);
                share.EMail = eMail;
                share.ShareLink = shareLink;
                share.ShareDescription = shareDescription;

                context.AddToShare(share);
                context.MediaLibrary.Save(true);

                return share;
            }

            return null;
        }
        #endregion
        #region Primitive Properties

        public static void Delete(Share share)
        {
            if (share != null)
            {
                Entities entities = share.Context;

                try
                {
                    if (share.IsObjectAlive)
                    {
                        object currentObject = entities.GetObjectByKey(share.EntityKey);
                        entities.DeleteObject(currentObject);
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        public ShareFile AddFile(long fileKey, string fileId)
        {
            return ShareFile.CreateNewShareFile(this, fileKey, fileId);
        }

        public static void RemoveFile(ShareFile shareFile)
        {
            ShareFile.Delete(shareFile);
        }

        #endregion
        /// <summary>
        /// Create a new Share object.
        /// </summary>
        /// <param name="pKShare">Initial value of the PKShare property.</param>
        /// <param name="shareId">Initial value of the ShareId property.</param>
        /// <param name="shareKind">Initial value of the ShareKind property.</param>
        public static Share CreateShare(long pKShare, string shareId, int shareKind)
        {
            Share share = new Share();
            share.PKShare = pKShare;
            share.ShareId = shareId;
            share.ShareKind = shareKind;
            return share;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKShare
        {
            get
            {
                return _PKShare;
            }
            set
            {
                if (_PKShare != value)
                {
                    OnPKShareChanging(value);
                    ReportPropertyChanging("PKShare");
                    _PKShare = StructuralObject.SetValidValue(value, "PKShare");
                    ReportPropertyChanged("PKShare");
                    OnPKShareChanged();
                }
            }
        }
        private long _PKShare;
        partial void OnPKShareChanging(long value);
        partial void OnPKShareChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string ShareId
        {
            get
            {
                return _ShareId;
            }
            set
            {
                OnShareIdChanging(value);
                ReportPropertyChanging("ShareId");
                _ShareId = StructuralObject.SetValidValue(value, false, "ShareId");
                ReportPropertyChanged("ShareId");
                OnShareIdChanged();
            }
        }
        private string _ShareId;
        partial void OnShareIdChanging(string value);
        partial void OnShareIdChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string EMail
        {
            get
            {
                return _EMail;
            }
            set
            {
                OnEMailChanging(value);
                ReportPropertyChanging("EMail");
                _EMail = StructuralObject.SetValidValue(value, true, "EMail");
                ReportPropertyChanged("EMail");
                OnEMailChanged();
            }
        }
        private string _EMail;
        partial void OnEMailChanging(string value);
        partial void OnEMailChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ShareLink
        {
            get
            {
                return _ShareLink;
            }
            set
            {
                OnShareLinkChanging(value);
                ReportPropertyChanging("ShareLink");
                _ShareLink = StructuralObject.SetValidValue(value, true, "ShareLink");
                ReportPropertyChanged("ShareLink");
                OnShareLinkChanged();
            }
        }
        private string _ShareLink;
        partial void OnShareLinkChanging(string value);
        partial void OnShareLinkChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ShareDescription
        {
            get
            {
                return _ShareDescription;
            }
            set
            {
                OnShareDescriptionChanging(value);
                ReportPropertyChanging("ShareDescription");
                _ShareDescription = StructuralObject.SetValidValue(value, true, "ShareDescription");
                ReportPropertyChanged("ShareDescription");
                OnShareDescriptionChanged();
            }
        }
        private string _ShareDescription;
        partial void OnShareDescriptionChanging(string value);
        partial void OnShareDescriptionChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ShareKind
        {
            get
            {
                return _ShareKind;
            }
            set
            {
                OnShareKindChanging(value);
                ReportPropertyChanging("ShareKind");
                _ShareKind = StructuralObject.SetValidValue(value, "ShareKind");
                ReportPropertyChanged("ShareKind");
                OnShareKindChanged();
            }
        }
        private int _ShareKind;
        partial void OnShareKindChanging(int value);
        partial void OnShareKindChanged();

        #endregion

    }

    #endregion

    #region EventArgs

    public class ShareChangedEventArgs : EventArgs
    {
        internal ShareChangedEventArgs(IEnumerable<Share> addedShares, IEnumerable<EntityWithModifications<Share>> modifiedShares, IEnumerable<Share> deletedShares)
        {
            Added = addedShares;
            Modified = modifiedShares;
            Deleted = deletedShares;
        }
        public IEnumerable<Share> Added { get; private set; }

        public IEnumerable<EntityWithModifications<Share>> Modified { get; private set; }

        public IEnumerable<Share> Deleted { get; private set; }

    }

    #endregion

    #region Helper Entities

    #endregion


    #region Entities

    /// <summary>
    /// No Metadoc
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="ShareFile")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public partial class ShareFile : EntityBase
    {
        public static ShareFile CreateNewShareFile(Share share, long fileKey, string fileId)
        {
            ShareFile shareFile = CreateShareFile(0, share.PKShare, fileKey, fileId);

            share.Context.AddToShareFile(shareFile);

            return shareFile;
        }

        public static void Delete(ShareFile shareFile)
        {
            if (shareFile != null)
            {
                try
                {
                    if (shareFile.IsObjectAlive)
                    {
                        object currentObject = shareFile.Context.GetObjectByKey(shareFile.EntityKey);
                        shareFile.Context.DeleteObject(currentObject);
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        /// <summary>
        /// Create a new ShareFile object.
        /// </summary>
        /// <param name="pKShareFile">Initial value of the PKShareFile property.</param>
        /// <param name="fKShare">Initial value of the FKShare property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        /// <param name="fileId">Initial value of the FileId property.</param>
        public static ShareFile CreateShareFile(long pKShareFile, long fKShare, long fKFile, string fileId)
        {
            ShareFile shareFile = new ShareFile();
            shareFile.PKShareFile = pKShareFile;
            shareFile.FKShare = fKShare;
            shareFile.FKFile = fKFile;
            shareFile.FileId = fileId;
            return shareFile;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKShareFile
        {
            get
            {
                return _PKShareFile;
            }
            set
            {
                if (_PKShareFile != value)
                {
                    OnPKShareFileChanging(value);
                    ReportPropertyChanging("PKShareFile");
                    _PKShareFile = StructuralObject.SetValidValue(value, "PKShareFile");
                    ReportPropertyChanged("PKShareFile");
                    OnPKShareFileChanged();
                }
            }
        }
        private long _PKShareFile;
        partial void OnPKShareFileChanging(long value);
        partial void OnPKShareFileChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKShare
        {
            get
            {
                return _FKShare;
            }
            set
            {
                OnFKShareChanging(value);
                ReportPropertyChanging("FKShare");
                _FKShare = StructuralObject.SetValidValue(value, "FKShare");
                ReportPropertyChanged("FKShare");
                OnFKShareChanged();
            }
        }
        private long _FKShare;
        partial void OnFKShareChanging(long value);
        partial void OnFKShareChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKFile
        {
            get
            {
                return _FKFile;
            }
            set
            {
                OnFKFileChanging(value);
                ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                ReportPropertyChanged("FKFile");
                OnFKFileChanged();
            }
        }
        private long _FKFile;
        partial void OnFKFileChanging(long value);
        partial void OnFKFileChanged();
    
        /// <summary>
        /// No Metadoc
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string FileId
        {
            get
            {
                return _FileId;
            }
            set
            {
                OnFileIdChanging(value);
                ReportPropertyChanging("FileId");
                _FileId = StructuralObject.SetValidValue(value, false, "FileId");
                ReportPropertyChanged("FileId");
                OnFileIdChanged();
            }
        }
        private string _FileId;
        partial void OnFileIdChanging(string value);
        partial void OnFileIdChanged();

        #endregion
    }

    #endregion
}
