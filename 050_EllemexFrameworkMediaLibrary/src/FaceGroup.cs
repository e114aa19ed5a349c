namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    
    
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="FaceGroup")]
    [GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    [DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class FaceGroup : EntityBase
    {
        #region Queries
        private static QueryAdapter1<Entities, long, FaceGroup> FaceGroupKeyQuery = new QueryAdapter1<Entities, long, FaceGroup>((entities, key) => entities.FaceGroup.Where(item => item.PKGroup == key).FirstOrDefault());
        #endregion
                               
        #region Factory Method

        /// <summary>
        /// Create a new FaceGroup object.
        /// </summary>
        /// <param name="context">Context where the entity will be created.</param>
        /// <param name="groupName">Group name.</param>
        /// <param name="sortingMode">Sorting mode.</param>
        /// <param name="groupType">Group type.</param>
        /// <returns>FaceGroup object.</returns>
        public static FaceGroup CreateNewFaceGroup(Entities context, string groupName, FaceGroupSortingMode sortingMode, long groupType)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            FaceGroup faceGroup = CreateFaceGroup(0, groupName, groupType);
            faceGroup.FaceGroupSortingMode = sortingMode;
            context.AddToFaceGroup(faceGroup);
            context.MediaLibrary.Save(true);

            return faceGroup;
        }

        public static FaceGroup GetFaceGroup(Entities entities, long primaryKey)
        {
            return FaceGroupKeyQuery.Invoke(entities, primaryKey);
        }

        public GroupTypeValue GroupTypeValue
        {
            get
            {
                return (GroupTypeValue)this.GroupType;
            }
        }

        /// <summary>
        /// Create a FaceGroup object.
        /// </summary>
        /// <param name="pKGroup">Initial value of the PKGroup property.</param>
        /// <param name="groupName">Initial value of the GroupName property.</param>
        /// <param name="groupType">Initial value of the GroupType property.</param>
        public static FaceGroup CreateFaceGroup(long pKGroup, string groupName, long groupType)
        {
            FaceGroup faceGroup = new FaceGroup();
            faceGroup.PKGroup = pKGroup;
            faceGroup.GroupName = groupName;
            faceGroup.GroupType = groupType;
            return faceGroup;
        }
        #endregion
        #region Primitive Properties
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKGroup
        {
            get
            {
                return this._PKGroup;
            }
            set
            {
                if (this._PKGroup != value)
                {
                    this.ReportPropertyChanging("PKGroup");
                    this._PKGroup = StructuralObject.SetValidValue(value, "PKGroup");
                    this.ReportPropertyChanged("PKGroup");
                }
            }
        }
        private long _PKGroup;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string GroupName
        {
            get
            {
                return this._GroupName;
            }
            set
            {
                this.ReportPropertyChanging("GroupName");
                this._GroupName = StructuralObject.SetValidValue(value, false, "GroupName");
                this.ReportPropertyChanged("GroupName");
            }
        }
        private string _GroupName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public int SortingMode
        {
            get
            {
                return this._SortingMode;
            }
            set
            {
                this.ReportPropertyChanging("SortingMode");
                this._SortingMode = StructuralObject.SetValidValue(value, "SortingMode");
                this.ReportPropertyChanged("SortingMode");
            }
        }
        private int _SortingMode = 0;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long GroupType
        {
            get
            {
                return this._GroupType;
            }
            set
            {
                this.ReportPropertyChanging("GroupType");
                this._GroupType = StructuralObject.SetValidValue(value, "GroupType");
                this.ReportPropertyChanged("GroupType");
            }
        }
        private long _GroupType;

        public FaceGroupSortingMode FaceGroupSortingMode
        {
            get
            {
                return (FaceGroupSortingMode)this.SortingMode;
            }
            set
            {
                this.SortingMode = (int)value;
            }
        }

        #endregion
    }
}
