#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{

#pragma warning disable 1591

    
    #region ConfigurationType
    /// <summary>
    /// No Metadata for EntityType 'Configuration'.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Configuration")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "renaming would require change to DB, so keep it for now")]
    [Serializable]
    public partial class Configuration : EntityBase
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Configuration object.
        /// </summary>
        /// <param name="pKConfiguration">Initial value of PKConfiguration.</param>
        /// <param name="key">Initial value of Key.</param>
        public static Configuration CreateConfiguration(long pKConfiguration, global::System.String key)
        {
            Configuration configuration = new Configuration();
            configuration.PKConfiguration = pKConfiguration;
            configuration.Key = key;
            return configuration;
        }
        /// <summary>
        /// Create a new Configuration object.
        /// </summary>
        /// <param name="key">Initial value of Key.</param>
        public static Configuration CreateConfiguration(global::System.String key)
        {
            Configuration configuration = new Configuration();
            configuration.Key = key;
            return configuration;
        }
        /// <summary>
        /// Create a new Configuration object.
        /// </summary>
        /// <param name="key">Initial value of Key.</param>
        /// <param name="value">Initial value of Value.</param>
        public static Configuration CreateConfiguration(global::System.String key, global::System.String value)
        {
            Configuration configuration = new Configuration();
            configuration.Key = key;
            configuration.Value = value;
            return configuration;
        }
        #endregion
        #region Key constants for database storage

        // keep these keys public until all modules are refactored
        public const string ExcludeSmallImageFilesKey = "Exclude.SmallImageFiles.Bool";
        public const string ExcludeSmallVideoFilesKey = "Exclude.SmallVideoFiles.Bool";
        public const string ExcludeSmallMusicFilesKey = "Exclude.SmallMusicFiles.Bool";
        public const string SmallImageSizeKey = "SmallImageSize.Int32";
        public const string SmallVideoSizeKey = "SmallVideoSize.Int32";
        public const string SmallMusicSizeKey = "SmallMusicSize.Int32";
        public const string IncludeWindowsLibrariesKey = "Include.WindowsLibraries.Bool";
        public const string DatabaseVersionKey = "Database.Version.Version";
        public const string LastPathMapperUpdateIndexKey = "Gmds.PathMapperLastUpdate.Index";
        public const string LastMetadataUpdateIndexKey = "Gmds.MetadataLastUpdate.Index";
        public const string LastSharedIndexerSettingsUpdateKey = "Smm.LastUpdateFromSharedIndexerSettings.Int";

        // just internal as it is no cross-module setting
        internal const string ChangeIndexSetsCausedByMe = "Smm.ChangeIndexSetsCausedByMe";

        #endregion

        private static QueryAdapter0<Entities, IQueryable<Configuration>> CompiledSmallFilesExclusionQuery =
            new QueryAdapter0<Entities, IQueryable<Configuration>>(entities =>
                from row in entities.Configuration
                where row.Key == ExcludeSmallImageFilesKey || row.Key == ExcludeSmallVideoFilesKey ||
                    row.Key == ExcludeSmallMusicFilesKey
                select row);

        public static IEnumerable<Configuration> GetEntriesForSmallFileExclusion(LibraryAdapter libraryAdapter)
        {
            if (libraryAdapter == null)
                throw new ArgumentNullException("libraryAdapter");

            return
                libraryAdapter.Invoke(
                    mediaLibrary => CompiledSmallFilesExclusionQuery.Invoke( mediaLibrary.Entities).ToList());
        }

        public static IEnumerable<Configuration> GetEntriesForSmallFileExclusion(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return CompiledSmallFilesExclusionQuery.Invoke( mediaLibrary.Entities).ToList();
        }

        public static IEnumerable<Configuration> GetConfigurations(LibraryAdapter libraryAdapter)
        {
            if (libraryAdapter == null)
                throw new ArgumentNullException("libraryAdapter");

            return libraryAdapter.Invoke(mediaLibrary => mediaLibrary.Entities.Configuration.ToArray());
        }

        public static IEnumerable<Configuration> GetConfigurations(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return mediaLibrary.Entities.Configuration.ToArray();
        }

        private static QueryAdapter1<Entities, string, IQueryable<Configuration>> CompiledSmallFileExclusionQuery =
            new QueryAdapter1<Entities, string, IQueryable<Configuration>>((entities, key) =>
                from row in entities.Configuration
                where row.Key == key
                select row);

        public static Configuration GetEntryForSmallFileExclusion(Entities entities, string key)
        {
            return CompiledSmallFileExclusionQuery.Invoke( entities,  key).FirstOrDefault();
        }

        internal static QueryAdapter0<Entities, IQueryable<Configuration>> CompiledUseWindowsLibrariesQuery =
            new QueryAdapter0<Entities, IQueryable<Configuration>>(entities =>
                from row in entities.Configuration
                where row.Key == IncludeWindowsLibrariesKey
                select row);

        public static Configuration GetEntryForIncludeWindowsLibraries(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return CompiledUseWindowsLibrariesQuery.Invoke( mediaLibrary.Entities).FirstOrDefault();
        }

        private static QueryAdapter1<Entities, string, Configuration> CompiledConfigurationQuery =
            new QueryAdapter1<Entities, string, Configuration>((entities, key) =>
                (from item in entities.Configuration where item.Key == key select item).FirstOrDefault());

        public static Configuration GetConfiguration(Entities entities, string key)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");

            return CompiledConfigurationQuery.Invoke( entities,  key);
        }

        public Boolean ToBoolean()
        {
            Boolean retvalue = false;
            if (Boolean.TryParse(this.Value, out retvalue))
                return retvalue;

            return false;
        }

        public Int32 ToInt32()
        {
            return Int32.Parse(this.Value, CultureInfo.InvariantCulture);
        }

        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PKConfiguration
        {
            get
            {
                return _PKConfiguration;
            }
            set
            {
                if (_PKConfiguration != value)
                {
                    OnPKConfigurationChanging(value);
                    ReportPropertyChanging("PKConfiguration");
                    _PKConfiguration = StructuralObject.SetValidValue(value, "PKConfiguration");
                    ReportPropertyChanged("PKConfiguration");
                    OnPKConfigurationChanged();
                }
            }
        }
        private global::System.Int64 _PKConfiguration;
        partial void OnPKConfigurationChanging(global::System.Int64 value);
        partial void OnPKConfigurationChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Key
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
        private global::System.String _Key;
        partial void OnKeyChanging(global::System.String value);
        partial void OnKeyChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Value
        {
            get
            {
                return _Value;
            }
            set
            {
                OnValueChanging(value);
                ReportPropertyChanging("Value");
                _Value = StructuralObject.SetValidValue(value, true, "Value");
                ReportPropertyChanged("Value");
                OnValueChanged();
            }
        }
        private global::System.String _Value;
        partial void OnValueChanging(global::System.String value);
        partial void OnValueChanged();
        #endregion
    
    
    }
    

    #endregion
    #region NonEntityTypes
    public class Modifications<T> : IModifications where T : class
	{
		private ModificationType modification;

		protected Action<Modifications<T>> ReportAction { get; set; }
		protected Action<Modifications<T>, DateTime> ReportActionWithTime { get; set; }
		public HashSet<T> Added { get; private set; }
		public HashSet<T> Modified { get; private set; }
		public HashSet<T> Deleted { get; private set; }
		public HashSet<EntityWithModifications<T>> ModifiedWModifications { get; private set; }


		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "modi")]
		public Modifications(ILookup<Type, ObjectStateEntry> stateEntriesByType, Action<Modifications<T>, DateTime> reportAction, ModificationType modi = ModificationType.All)
		{
			this.ReportActionWithTime = reportAction;
			Init(stateEntriesByType, modi);
		}

		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "modi")]
		public Modifications(ILookup<Type, ObjectStateEntry> stateEntriesByType, Action<Modifications<T>> reportAction, ModificationType modi = ModificationType.All)
		{
			this.ReportAction = reportAction;
			Init(stateEntriesByType, modi);
		}

		// copy modifications
		public Modifications( HashSet<T> added,  HashSet<T> modified,  HashSet<T> deleted,  HashSet<EntityWithModifications<T>> modifiedWModifications, Action<Modifications<T>, DateTime> reportAction)
		{
			this.ReportActionWithTime = reportAction;
			this.Added = added;
			this.Modified = modified;
			this.Deleted = deleted;
			this.ModifiedWModifications = modifiedWModifications;
		}

		// copy restricted modifications
		private Modifications(ILookup< System.Data.Entity.EntityState, T> entries, ModificationType modi = ModificationType.All)
		{
			Init(entries, modi);
		}

		public virtual void ReportChanges(DateTime lastUpdateOfMediaLibrary)
		{
			if (Any)
			{
				if (ReportAction != null)
				{
					ReportAction(this);
				}
				else if (ReportActionWithTime != null)
				{
					ReportActionWithTime(this, lastUpdateOfMediaLibrary);
				}
			}
		}

		private void Init(ILookup<Type, ObjectStateEntry> stateEntriesByType, ModificationType modi = ModificationType.All)
		{
			ModifiedWModifications = new HashSet<EntityWithModifications<T>>();
			Modified = new HashSet<T>();

			IEnumerable< System.Data.Entity.Core.Objects.ObjectStateEntry> ses = stateEntriesByType.TryGetValues( typeof(T));

			if (modi.HasFlag( ModificationType.WithModifications))
			{
				ILookup<System.Data.Entity.EntityState, EntityWithModifications<T>> toLookup = ses.ToLookup(stateEntry => stateEntry.State, stateEntry => stateEntry.GetEntityWithModifications<T>());
				Init(toLookup, modi);
			}
			else
			{
				ILookup<System.Data.Entity.EntityState, T> toLookup = ses.ToLookup(
				    stateEntry => stateEntry.State, stateEntry => (T)stateEntry.Entity);
				Init(toLookup, modi);
			}

		}

		private void Init(ILookup< System.Data.Entity.EntityState, EntityWithModifications<T>> elementsOfTypeLookupableByState, ModificationType modi)
		{
			if (modi.HasFlag(ModificationType.Added))
				Added = new HashSet<T>(elementsOfTypeLookupableByState.TryGetValues(
                      System.Data.Entity.EntityState.Added).Select(x => x.Entity));
			else
				Added = new HashSet<T>();

			if (modi.HasFlag(ModificationType.Modified))
				ModifiedWModifications =new HashSet<EntityWithModifications<T>> (elementsOfTypeLookupableByState.TryGetValues(
					System.Data.Entity.EntityState.Modified));

			if (modi.HasFlag(ModificationType.Deleted))
				Deleted = new HashSet<T>(elementsOfTypeLookupableByState.TryGetValues(
				    System.Data.Entity.EntityState.Deleted).Select(x => x.Entity));
			else
				Deleted = new HashSet<T>();

			modification = modi;
		}

		private void Init(ILookup<System.Data.Entity.EntityState, T> elementsOfTypeLookupableByState,
			ModificationType modi)
		{
			if (modi.HasFlag(ModificationType.Added))
				Added = new HashSet<T>(elementsOfTypeLookupableByState.TryGetValues(System.Data.Entity.EntityState.Added));
			else
				Added = new HashSet<T>();

			if (modi.HasFlag(ModificationType.Modified))
				Modified = new HashSet<T>(elementsOfTypeLookupableByState.TryGetValues(System.Data.Entity.EntityState.Modified));

			if (modi.HasFlag(ModificationType.Deleted))
				Deleted = new HashSet<T>(elementsOfTypeLookupableByState.TryGetValues(System.Data.Entity.EntityState.Deleted));
			else
				Deleted = new HashSet<T>();

			modification = modi;
		}

		#region IModifications Members

		public bool Any
		{
			get
			{
				return Added.Count > 0 ||
					   Modified.Count > 0 ||
					   Deleted.Count > 0 ||
					   ModifiedWModifications.Count > 0;
			}
		}

		public Type UnderlyingType
		{
			get { return typeof(T); }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void Remove( object o,  System.Data.Entity.EntityState state)
		{
			// do not return something as we do not need the entity and thus we do not need the cast result 
			T var = default(T);
			try
			{
				var = o as T;
			}
			catch (Exception e)
			{
                MHStackTrace.Instance.Trace(e);
			}

			if (var != null)
				Remove(var, state);
		}

		public void Remove(T entity,  System.Data.Entity.EntityState state)
		{
			if (entity != null)
			{
				switch (state)
				{
					case  System.Data.Entity.EntityState.Added:
						if (modification.HasFlag(ModificationType.Added))
						Added.Remove(entity);
						break;
					case  System.Data.Entity.EntityState.Modified:
						if (modification.HasFlag(ModificationType.Modified))
						{
							if (modification.HasFlag(ModificationType.WithModifications))
								ModifiedWModifications.Remove(ModifiedWModifications.Where(x => x.Entity == entity).First());
							else
								Modified.Remove(entity);
						}
						break;
				}
			} // ELSE: we did not get an entity?
		}
		#endregion
	}

    public class FileModifications : Modifications<File>
    {
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "modi")]
        public FileModifications(ILookup<Type, ObjectStateEntry> stateEntriesByType, Action<Modifications<File>, DateTime> reportAction, bool reportImmediately, ModificationType modi = ModificationType.All)
            : base(stateEntriesByType, reportAction, modi)
        {
            this.reportImmediately = reportImmediately;
        }

        public override void ReportChanges(DateTime lastUpdateOfMediaLibrary)
        {
            FileChangeCompressor.Instance.ReportChanges(Added, Modified, Deleted, ModifiedWModifications, reportImmediately,  ReportActionWithTime, System.DateTime.Now);
        }

        private bool reportImmediately;
    }
    #endregion

#pragma warning restore 1591
}
#pragma warning restore 1591
