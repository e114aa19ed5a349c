using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary
{
    #region Entities
    #region SceneTag
    [Serializable] 
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="SceneTag")]
    [DataContract(IsReference=true)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class SceneTag : EntityBase
    {
        #region Factory method
        
        public static SceneTag CreateSceneTag(long pKSceneTag)
        {
            SceneTag sceneTag = new SceneTag();
            sceneTag.PKSceneTag = pKSceneTag;
            return sceneTag;
        }

        #endregion

        #region Primitive Properties
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember]
        public long PKSceneTag
        {
            get { return _PKSceneTag; }
            set
            {
                if (_PKSceneTag != value)
                {
                    ReportPropertyChanging("PKSceneTag");
                    _PKSceneTag = StructuralObject.SetValidValue(value, "PKSceneTag");
                    ReportPropertyChanged("PKSceneTag");
                }
            }
        }
        private long _PKSceneTag;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, true, "Name");
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        #endregion
    }
    #endregion
    
    #region SceneTagFile
    [Serializable] 
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="SceneTagFile")]
    [DataContract(IsReference=true)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class SceneTagFile : EntityBase
    {
        #region Factory method
        
        public static SceneTagFile CreateSceneTagFile(long pKSceneTagFile, long fKSceneTag, long fKFile)
        {
            SceneTagFile sceneTagFile = new SceneTagFile();
            sceneTagFile.PKSceneTagFile = pKSceneTagFile;
            sceneTagFile.FKSceneTag = fKSceneTag;
            sceneTagFile.FKFile = fKFile;
            return sceneTagFile;
        }

        #endregion

        #region Primitive Properties
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember]
        public long PKSceneTagFile
        {
            get { return _PKSceneTagFile; }
            set
            {
                if (_PKSceneTagFile != value)
                {
                    ReportPropertyChanging("PKSceneTagFile");
                    _PKSceneTagFile = StructuralObject.SetValidValue(value, "PKSceneTagFile");
                    ReportPropertyChanged("PKSceneTagFile");
                }
            }
        }
        private long _PKSceneTagFile;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public long FKSceneTag
        {
            get { return _FKSceneTag; }
            set
            {
                ReportPropertyChanging("FKSceneTag");
                _FKSceneTag = StructuralObject.SetValidValue(value, "FKSceneTag");
                ReportPropertyChanged("FKSceneTag");
            }
        }
        private long _FKSceneTag;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public long FKFile
        {
            get { return _FKFile; }
            set
            {
                ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                ReportPropertyChanged("FKFile");
            }
        }
        private long _FKFile;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public string Name1
        {
            get { return _Name1; }
            set
            {
                ReportPropertyChanging("Name1");
                _Name1 = StructuralObject.SetValidValue(value, true, "Name1");
                ReportPropertyChanged("Name1");
            }
        }
        private string _Name1;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public Nullable<int> MatchingScore1
        {
            get { return _MatchingScore1; }
            set
            {
                ReportPropertyChanging("MatchingScore1");
                _MatchingScore1 = StructuralObject.SetValidValue(value, "MatchingScore1");
                ReportPropertyChanged("MatchingScore1");
            }
        }
        private Nullable<int> _MatchingScore1;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public string Name2
        {
            get { return _Name2; }
            set
            {
                ReportPropertyChanging("Name2");
                _Name2 = StructuralObject.SetValidValue(value, true, "Name2");
                ReportPropertyChanged("Name2");
            }
        }
        private string _Name2;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public Nullable<int> MatchingScore2
        {
            get { return _MatchingScore2; }
            set
            {
                ReportPropertyChanging("MatchingScore2");
                _MatchingScore2 = StructuralObject.SetValidValue(value, "MatchingScore2");
                ReportPropertyChanged("MatchingScore2");
            }
        }
        private Nullable<int> _MatchingScore2;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public string Name3
        {
            get { return _Name3; }
            set
            {
                ReportPropertyChanging("Name3");
                _Name3 = StructuralObject.SetValidValue(value, true, "Name3");
                ReportPropertyChanged("Name3");
            }
        }
        private string _Name3;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember]
        public Nullable<int> MatchingScore3
        {
            get { return _MatchingScore3; }
            set
            {
                ReportPropertyChanging("MatchingScore3");
                _MatchingScore3 = StructuralObject.SetValidValue(value, "MatchingScore3");
                ReportPropertyChanged("MatchingScore3");
            }
        }
        private Nullable<int> _MatchingScore3;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public bool IsManual
        {
            get { return _IsManual; }
            set
            {
                ReportPropertyChanging("IsManual");
                _IsManual = StructuralObject.SetValidValue(value, "IsManual");
                ReportPropertyChanged("IsManual");
            }
        }
        private bool _IsManual = false;

        #endregion
    }
    #endregion
    
    #endregion
}
