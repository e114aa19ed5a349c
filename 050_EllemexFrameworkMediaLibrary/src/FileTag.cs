using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary {
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="FileTag")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class FileTag : EntityBase 
    {
        public static FileTag CreateFileTag(long pKFileTag, long fKFile, long fKTag)
        {
            FileTag fileTag = new FileTag();
            fileTag.PKFileTag = pKFileTag;
            fileTag.FKFile = fKFile;
            fileTag.FKTag = fKTag;
            return fileTag;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKFileTag
        {
            get
            {
                return _PKFileTag;
            }
            set
            {
                if (_PKFileTag != value)
                {
                    this.ReportPropertyChanging("PKFileTag");
                    _PKFileTag = StructuralObject.SetValidValue(value, "PKFileTag");
                    this.ReportPropertyChanged("PKFileTag");
                }
            }
        }
        private long _PKFileTag;
    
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
                this.ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                this.ReportPropertyChanged("FKFile");
            }
        }
        private long _FKFile;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKTag
        {
            get
            {
                return _FKTag;
            }
            set
            {
                this.ReportPropertyChanging("FKTag");
                _FKTag = StructuralObject.SetValidValue(value, "FKTag");
                this.ReportPropertyChanged("FKTag");
            }
        }
        private long _FKTag;
    }
}
