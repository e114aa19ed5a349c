using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary {
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="FaceGroupPerson")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class FaceGroupPerson : EntityBase 
    {
        public static FaceGroupPerson CreateFaceGroupPerson(long pKGroupPerson, long fKGroup, long fKPerson)
        {
            FaceGroupPerson faceGroupPerson = new FaceGroupPerson();
            faceGroupPerson.PKGroupPerson = pKGroupPerson;
            faceGroupPerson.FKGroup = fKGroup;
            faceGroupPerson.FKPerson = fKPerson;
            return faceGroupPerson;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKGroupPerson
        {
            get
            {
                return _PKGroupPerson;
            }
            set
            {
                if (_PKGroupPerson != value)
                {
                    this.ReportPropertyChanging("PKGroupPerson");
                    _PKGroupPerson = StructuralObject.SetValidValue(value, "PKGroupPerson");
                    this.ReportPropertyChanged("PKGroupPerson");
                }
            }
        }
        private long _PKGroupPerson;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKGroup
        {
            get
            {
                return _FKGroup;
            }
            set
            {
                this.ReportPropertyChanging("FKGroup");
                _FKGroup = StructuralObject.SetValidValue(value, "FKGroup");
                this.ReportPropertyChanged("FKGroup");
            }
        }
        private long _FKGroup;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKPerson
        {
            get
            {
                return _FKPerson;
            }
            set
            {
                this.ReportPropertyChanging("FKPerson");
                _FKPerson = StructuralObject.SetValidValue(value, "FKPerson");
                this.ReportPropertyChanged("FKPerson");
            }
        }
        private long _FKPerson;
    }
}
