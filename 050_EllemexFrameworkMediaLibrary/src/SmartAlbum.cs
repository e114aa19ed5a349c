using System;

namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Data.Entity.Core.Objects.DataClasses;

    [DataContract(IsReference = true)]
    [Serializable]
    [EdmEntityType(NamespaceName = "Model", Name = "SmartAlbum")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public class SmartAlbum : EntityBase
    {
        private static QueryAdapter1<Entities, long, SmartAlbum> SmartAlbumKeyQuery =
            CompiledQueries.CreateQueryAdapter1(
            (Entities entities, long key) => entities.SmartAlbum.FirstOrDefault(item => item.PKSmartAlbum == key)
        );

        private static QueryAdapter1<Entities, string, SmartAlbum> SmartAlbumNameQuery =
            CompiledQueries.CreateQueryAdapter1(
            (Entities entities, string name) => entities.SmartAlbum.FirstOrDefault(item => item.Name == name)
        );

        private long _PKSmartAlbum;
        private string _Name;
        private string _Keywords;
        private long _MediaKindType;
        private int _AlbumType = 8;
        private int _SortMode = 0;

        public SmartAlbum()
        {
        }

        public SmartAlbumType SmartAlbumType
        {
            get { return (SmartAlbumType)AlbumType; }
            private set { AlbumType = (int)value; }
        }

        public SmartAlbumSortMode SmartAlbumSortMode
        {
            get { return (SmartAlbumSortMode)SortMode; }
            private set { SortMode = (int)value; }
        }

        public static SmartAlbum CreateNewSmartAlbum(Entities context,
            string name, SmartAlbumType albumType,
            SmartAlbumSortMode sortMode, SmartAlbumMediaKindType mediaKindType)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            SmartAlbum smartAlbum = CreateSmartAlbum(0, name, (int)mediaKindType);
            smartAlbum.SmartAlbumType = albumType;
            smartAlbum.SmartAlbumSortMode = sortMode;

            context.AddToSmartAlbum(smartAlbum);
            context.MediaLibrary.Save(true);

            return smartAlbum;
        }

        /// <summary>
        /// A smart album whose type is numbered by the caller's own kinds (the movie and TV show
        /// smart albums store their MovieSmartAlbumType number, told apart by the media kind).
        /// </summary>
        public static SmartAlbum CreateNewSmartAlbum<TAlbumType>(Entities context,
            string name, TAlbumType albumType,
            SmartAlbumSortMode sortMode, SmartAlbumMediaKindType mediaKindType)
            where TAlbumType : struct, IConvertible
        {
            return CreateNewSmartAlbum(context, name,
                (SmartAlbumType)albumType.ToInt32(System.Globalization.CultureInfo.InvariantCulture),
                sortMode, mediaKindType);
        }

        public static SmartAlbum GetSmartAlbum(Entities entities, long primaryKey)
        {
            if (entities == null) throw new ArgumentNullException(nameof(entities));

            return SmartAlbumKeyQuery.Invoke(entities, primaryKey);
        }

        public static SmartAlbum GetSmartAlbum(Entities entities, string name)
        {
            if (entities == null) throw new ArgumentNullException(nameof(entities));

            return SmartAlbumNameQuery.Invoke(entities, name);
        }
        /// <param name="smartAlbumTag">The smartalbumtag which wants to be removed.</param>
        public static void RemoveTag(SmartAlbumTag smartAlbumTag, bool upSyncRequired = true)
        {
            var smartAlbum = GetSmartAlbum(smartAlbumTag.Context, smartAlbumTag.FKSmartAlbum);
            SmartAlbumTag.Delete(smartAlbumTag);
        }

        public void SetName(string strName)
        {
            if (Name != strName)
            {
                Name = strName;
            }
        }

        public void SetSortMode(SmartAlbumSortMode mode)
        {
            if (SmartAlbumSortMode != mode)
            {
                SmartAlbumSortMode = mode;
            }
        }

        public void SetType(SmartAlbumType type)
        {
            if (SmartAlbumType != type)
            {
                SmartAlbumType = type;
            }
        }

        public static SmartAlbum CreateSmartAlbum(long pKSmartAlbum, string name, long mediaKindType)
        {
            SmartAlbum smartAlbum = new SmartAlbum();
            smartAlbum.PKSmartAlbum = pKSmartAlbum;
            smartAlbum.Name = name;
            smartAlbum.MediaKindType = mediaKindType;
            return smartAlbum;
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long PKSmartAlbum
        {
            get { return _PKSmartAlbum; }
            set
            {
                if (_PKSmartAlbum != value)
                {
                    ReportPropertyChanging("PKSmartAlbum");
                    _PKSmartAlbum = StructuralObject.SetValidValue(value, "PKSmartAlbum");
                    ReportPropertyChanged("PKSmartAlbum");
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false, "Name");
                ReportPropertyChanged("Name");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int AlbumType
        {
            get { return _AlbumType; }
            set
            {
                ReportPropertyChanging("AlbumType");
                _AlbumType = StructuralObject.SetValidValue(value, "AlbumType");
                ReportPropertyChanged("AlbumType");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int SortMode
        {
            get { return _SortMode; }
            set
            {
                ReportPropertyChanging("SortMode");
                _SortMode = StructuralObject.SetValidValue(value, "SortMode");
                ReportPropertyChanged("SortMode");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string Keywords
        {
            get { return _Keywords; }
            set
            {
                ReportPropertyChanging("Keywords");
                _Keywords = StructuralObject.SetValidValue(value, true, "Keywords");
                ReportPropertyChanged("Keywords");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public long MediaKindType
        {
            get { return _MediaKindType; }
            set
            {
                ReportPropertyChanging("MediaKindType");
                _MediaKindType = StructuralObject.SetValidValue(value, "MediaKindType");
                ReportPropertyChanged("MediaKindType");
            }
        }
    }
}
