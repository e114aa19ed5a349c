namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;

    
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Face")]
    [GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    [DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class Face : EntityBase
    {
        /// <summary>
        /// What the face detection of a photo was done with: not yet (Emtpy) or an older detector
        /// (OldVersion); photos in either state are detected (again).
        /// </summary>
        public static class FaceDetectId
        {
            public const int Emtpy = 0;

            public const int OldVersion = 1;
        }

        #region Queries
        private static QueryAdapter1<Entities, long, Face> FaceKeyQuery = new QueryAdapter1<Entities, long, Face>((entities, key) => entities.Face.Where(item => item.PKFace == key).FirstOrDefault());

        private static QueryAdapter1<Entities, long, IQueryable<Face>> FileKeyQuery = new QueryAdapter1<Entities, long, IQueryable<Face>>((entities, fileKey) => entities.Face.Where(item => item.FKFile == fileKey));
        #endregion
    
        #region Factory Method
    
        /// <summary>
        /// Create a new Face object.
        /// </summary>
        /// <param name="context">Context where the entity will be created.</param>
        /// <param name="fileKey">File Key.</param>
        /// <param name="guid">GUID.</param>
        /// <param name="faceLocation">Face location.</param>
        /// <returns>Returns the new created Face.</returns>
        public static Face CreateNewFace(Entities context, long fileKey, string guid, string faceLocation)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            Face face = Face.CreateFace(0, fileKey, -1, guid, faceLocation, -1, 0.0);
            context.AddToFace(face);

            return face;
        }

        public static Face GetFace(Entities entities, long primaryKey)
        {
            return FaceKeyQuery.Invoke(entities, primaryKey);
        }

        /// <summary>
        /// Enumerate all faces corresponding to a photo id.
        /// </summary>
        /// <param name="entities">Context where the entities will be enumerated.</param>
        /// <param name="fileKey">File Key.</param>
        /// <returns>Faces corresponding to photo.</returns>
        public static IQueryable<Face> GetPhotoFaces(Entities entities, long fileKey)
        {
            return FileKeyQuery.Invoke(entities, fileKey);
        }
    
        /// <summary>
        /// Create a Face object.
        /// </summary>
        /// <param name="pKFace">Initial value of the PKFace property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        /// <param name="fKPerson">Initial value of the FKPerson property.</param>
        /// <param name="guid">Initial value of the Guid property.</param>
        /// <param name="location">Initial value of the Location property.</param>
        /// <param name="fKMatchingFace">Initial value of the FKMatchingFace property.</param>
        /// <param name="matchingScore">Initial value of the MatchingScore property.</param>
        public static Face CreateFace(long pKFace, long fKFile, long fKPerson, string guid, string location, long fKMatchingFace, double matchingScore)
        {
            Face face = new Face();
            face.PKFace = pKFace;
            face.FKFile = fKFile;
            face.FKPerson = fKPerson;
            face.Guid = guid;
            face.Location = location;
            face.FKMatchingFace = fKMatchingFace;
            face.MatchingScore = matchingScore;
            return face;
        }
        #endregion
        #region Primitive Properties
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKFace
        {
            get
            {
                return this._PKFace;
            }
            set
            {
                if (this._PKFace != value)
                {
                    this.ReportPropertyChanging("PKFace");
                    this._PKFace = StructuralObject.SetValidValue(value, "PKFace");
                    this.ReportPropertyChanged("PKFace");
                }
            }
        }
        private long _PKFace;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKFile
        {
            get
            {
                return this._FKFile;
            }
            set
            {
                this.ReportPropertyChanging("FKFile");
                this._FKFile = StructuralObject.SetValidValue(value, "FKFile");
                this.ReportPropertyChanged("FKFile");
            }
        }
        private long _FKFile;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKPerson
        {
            get
            {
                return this._FKPerson;
            }
            set
            {
                this.ReportPropertyChanging("FKPerson");
                this._FKPerson = StructuralObject.SetValidValue(value, "FKPerson");
                this.ReportPropertyChanged("FKPerson");
            }
        }
        private long _FKPerson;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Guid
        {
            get
            {
                return this._Guid;
            }
            set
            {
                this.ReportPropertyChanging("Guid");
                this._Guid = StructuralObject.SetValidValue(value, false, "Guid");
                this.ReportPropertyChanged("Guid");
            }
        }
        private string _Guid;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public int StateInternal
        {
            get
            {
                return this._StateInternal;
            }
            internal set
            {
                this.ReportPropertyChanging("StateInternal");
                this._StateInternal = StructuralObject.SetValidValue(value, "StateInternal");
                this.ReportPropertyChanged("StateInternal");
            }
        }
        private int _StateInternal = 0;

        public FaceState State
        {
            get
            {
                return (FaceState)this.StateInternal;
            }
            set
            {
                this.StateInternal = (int)value;
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Location
        {
            get
            {
                return this._Location;
            }
            set
            {
                this.ReportPropertyChanging("Location");
                this._Location = StructuralObject.SetValidValue(value, false, "Location");
                this.ReportPropertyChanged("Location");
            }
        }
        private string _Location;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsManual
        {
            get
            {
                return _IsManual;
            }
            set
            {
                this.ReportPropertyChanging("IsManual");
                this._IsManual = StructuralObject.SetValidValue(value, "IsManual");
                this.ReportPropertyChanged("IsManual");
            }
        }
        private Nullable<bool> _IsManual = false;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKMatchingFace
        {
            get
            {
                return this._FKMatchingFace;
            }
            set
            {
                this.ReportPropertyChanging("FKMatchingFace");
                this._FKMatchingFace = StructuralObject.SetValidValue(value, "FKMatchingFace");
                this.ReportPropertyChanged("FKMatchingFace");
            }
        }
        private long _FKMatchingFace;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public double MatchingScore
        {
            get
            {
                return this._MatchingScore;
            }
            set
            {
                this.ReportPropertyChanging("MatchingScore");
                this._MatchingScore = StructuralObject.SetValidValue(value, "MatchingScore");
                this.ReportPropertyChanged("MatchingScore");
            }
        }
        private double _MatchingScore;

        #endregion
    }
}
