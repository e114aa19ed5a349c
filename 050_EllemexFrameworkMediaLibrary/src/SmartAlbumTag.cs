using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Data.Entity.Core.Objects.DataClasses;

    [DataContract(IsReference = true)]
    [Serializable]
    [EdmEntityType(NamespaceName = "Model", Name = "SmartAlbumTag")]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public class SmartAlbumTag : EntityBase
    {
        private static QueryAdapter1<Entities, long, SmartAlbumTag> SmartAlbumTagKeyQuery =
            CompiledQueries.CreateQueryAdapter1(
            (Entities entities, long key) => entities.SmartAlbumTag.Include("SmartAlbum").Include("Tag").Include("Person").FirstOrDefault(item => item.PKSmartAlbumTag == key)
        );

        internal class SmartAlbumTagQueryResult
        {
            internal SmartAlbumTagQueryResult() { }

            internal SmartAlbumTag SmartAlbumTag { get; set; }
            internal SmartAlbum SmartAlbum { get; set; }
            internal Tag Tag { get; set; }
            internal Person2 Person { get; set; }
        }

        private static QueryAdapter1<Entities, long, IEnumerable<SmartAlbumTagQueryResult>> SmartAlbumTagKeyQuery4Tag = CompiledQueries.CreateQueryAdapter1(
            (Entities entities, long key) =>
                from smartAlbumTag in entities.SmartAlbumTag.Where(item => item.PKSmartAlbumTag == key && item.TagType == (int)SmartAlbumTagType.NormalTag)
                join tag in entities.Tag on smartAlbumTag.FKTagorPerson equals tag.PKTag
                join smartAlbum in entities.SmartAlbum on smartAlbumTag.FKSmartAlbum equals smartAlbum.PKSmartAlbum
                select new SmartAlbumTagQueryResult() { SmartAlbumTag = smartAlbumTag, Tag = tag, SmartAlbum = smartAlbum }
        );

        private static QueryAdapter1<Entities, long, IEnumerable<SmartAlbumTagQueryResult>> SmartAlbumTagKeyQuery4Person = CompiledQueries.CreateQueryAdapter1(
            (Entities entities, long key) =>
                from smartAlbumTag in entities.SmartAlbumTag.Where(item => item.PKSmartAlbumTag == key && item.TagType == (int)SmartAlbumTagType.PersonTag)
                join person in entities.Person2 on smartAlbumTag.FKTagorPerson equals person.PKPerson
                join smartAlbum in entities.SmartAlbum on smartAlbumTag.FKSmartAlbum equals smartAlbum.PKSmartAlbum
                select new SmartAlbumTagQueryResult() { SmartAlbumTag = smartAlbumTag, Person = person, SmartAlbum = smartAlbum }
        );

        private long _PKSmartAlbumTag;
        private long _FKSmartAlbum;
        private long _FKTagorPerson;
        private string _TagName;
        private int _TagType = 0;
        private long _Subtype = 0;
        private byte _TagState = 0;

        public SmartAlbumTag()
        {
        }

        public SmartAlbumTagType SmartAlbumTagType
        {
            get { return (SmartAlbumTagType)TagType; }
            private set { TagType = (int)value; }
        }


        public SmartAlbum SmartAlbum { get; set; }

        public Tag Tag { get; set; }

        public Person2 Person { get; set; }

        public static void Delete(SmartAlbumTag smartAlbumTag)
        {
            if (smartAlbumTag == null) throw new ArgumentNullException(nameof(smartAlbumTag));

            var entities = smartAlbumTag.Context;
            try
            {
                if (smartAlbumTag.IsObjectAlive)
                {
                    var objContext = entities.GetObjectByKey(smartAlbumTag.EntityKey);
                    entities.DeleteObject(objContext);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        public void SetTagState(SmartAlbumTagState state)
        {
            if (TagState != (byte)state)
            {
                TagState = (byte)state;
            }
        }

        public void SetTagName(string strName)
        {
            if (TagName != strName)
            {
                TagName = strName;
            }
        }

        public static SmartAlbumTag CreateNewSmartAlbumTag(Entities context,
            long smartAlbumKey, long tagKey, SmartAlbumTagType tagType,
            string tagName, long subtype,
            SmartAlbumTagState tagState)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var smartAlbumTag = CreateSmartAlbumTag(0, smartAlbumKey, tagKey);
            smartAlbumTag.SmartAlbumTagType = tagType;
            smartAlbumTag.TagName = tagName;
            smartAlbumTag.Subtype = subtype;
            smartAlbumTag.TagState = (byte)tagState;

            context.AddToSmartAlbumTag(smartAlbumTag);
            context.MediaLibrary.Save(true);

            return smartAlbumTag;
        }

        public static SmartAlbumTag GetSmartAlbumTag(Entities entities, long primaryKey)
        {
            if (entities == null) throw new ArgumentNullException(nameof(entities));

            return SmartAlbumTagKeyQuery.Invoke(entities, primaryKey);
        }

        private SmartAlbumTag FillSmartAlbumAndTag(SmartAlbum smartAblum, SmartAlbumTagType type, Tag tag, Person2 person)
        {
            SmartAlbum = smartAblum;
            if (type == SmartAlbumTagType.NormalTag)
                Tag = tag;
            else if (type == SmartAlbumTagType.PersonTag)
            {
                Person = person;
            }
            return this;
        }

        public static SmartAlbumTag GetSmartAlbumTag2(Entities entities, long primaryKey, SmartAlbumTagType tagType)
        {
            if (entities == null) throw new ArgumentNullException(nameof(entities));

            SmartAlbumTagQueryResult result = null;
            if (tagType == SmartAlbumTagType.NormalTag)
            {
                result = SmartAlbumTagKeyQuery4Tag.Invoke(entities, primaryKey).FirstOrDefault();
            }
            else if (tagType == SmartAlbumTagType.PersonTag)
            {
                result = SmartAlbumTagKeyQuery4Person.Invoke(entities, primaryKey).FirstOrDefault();
            }

            SmartAlbumTag smartAlbumTag = null;
            if (result != null)
            {
                smartAlbumTag = result.SmartAlbumTag;
                smartAlbumTag.SmartAlbum = result.SmartAlbum;
                if (result.SmartAlbumTag.SmartAlbumTagType == SmartAlbumTagType.NormalTag)
                {
                    smartAlbumTag.Tag = result.Tag;
                }
                else if (result.SmartAlbumTag.SmartAlbumTagType == SmartAlbumTagType.PersonTag)
                {
                    smartAlbumTag.Person = result.Person;
                }
            }

            return smartAlbumTag;
        }

        public static SmartAlbumTag CreateSmartAlbumTag(long pKSmartAlbumTag, long fKSmartAlbum, long fKTagorPerson)
        {
            var smartAlbumTag = new SmartAlbumTag();
            smartAlbumTag.PKSmartAlbumTag = pKSmartAlbumTag;
            smartAlbumTag.FKSmartAlbum = fKSmartAlbum;
            smartAlbumTag.FKTagorPerson = fKTagorPerson;
            return smartAlbumTag;
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long PKSmartAlbumTag
        {
            get { return _PKSmartAlbumTag; }
            set
            {
                if (_PKSmartAlbumTag != value)
                {
                    ReportPropertyChanging("PKSmartAlbumTag");
                    _PKSmartAlbumTag = StructuralObject.SetValidValue(value, "PKSmartAlbumTag");
                    ReportPropertyChanged("PKSmartAlbumTag");
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public long FKSmartAlbum
        {
            get { return _FKSmartAlbum; }
            set
            {
                ReportPropertyChanging("FKSmartAlbum");
                _FKSmartAlbum = StructuralObject.SetValidValue(value, "FKSmartAlbum");
                ReportPropertyChanged("FKSmartAlbum");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public long FKTagorPerson
        {
            get { return _FKTagorPerson; }
            set
            {
                ReportPropertyChanging("FKTagorPerson");
                _FKTagorPerson = StructuralObject.SetValidValue(value, "FKTagorPerson");
                ReportPropertyChanged("FKTagorPerson");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int TagType
        {
            get { return _TagType; }
            set
            {
                ReportPropertyChanging("TagType");
                _TagType = StructuralObject.SetValidValue(value, "TagType");
                ReportPropertyChanged("TagType");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string TagName
        {
            get { return _TagName; }
            set
            {
                ReportPropertyChanging("TagName");
                _TagName = StructuralObject.SetValidValue(value, true, "TagName");
                ReportPropertyChanged("TagName");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public long Subtype
        {
            get { return _Subtype; }
            set
            {
                ReportPropertyChanging("Subtype");
                _Subtype = StructuralObject.SetValidValue(value, "Subtype");
                ReportPropertyChanged("Subtype");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public byte TagState
        {
            get { return _TagState; }
            set
            {
                ReportPropertyChanging("TagState");
                _TagState = StructuralObject.SetValidValue(value, "TagState");
                ReportPropertyChanged("TagState");
            }
        }
    }
}
