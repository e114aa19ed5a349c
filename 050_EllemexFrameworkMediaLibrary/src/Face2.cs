using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.EntityClient;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Ellemex.Oops.RepOopsSm;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="Model", Name="Face2")]
	[DataContractAttribute(IsReference=true)]
    [Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
	public class Face2 : EntityBase
	{
		#region Factory Method
		
		/// <summary>
		/// Create a new Face2 object.
		/// </summary>
		/// <param name="pKFace">Initial value of the PKFace property.</param>
		/// <param name="fKFile">Initial value of the FKFile property.</param>
		/// <param name="fKPerson">Initial value of the FKPerson property.</param>
		/// <param name="guid">Initial value of the Guid property.</param>
		/// <param name="location">Initial value of the Location property.</param>
		/// <param name="fKMatchingFace">Initial value of the FKMatchingFace property.</param>
		/// <param name="matchingScore">Initial value of the MatchingScore property.</param>
		public static Face2 CreateFace2(long pKFace, long fKFile, long fKPerson, global::System.String guid, global::System.String location, long fKMatchingFace, double matchingScore)
		{
			Face2 face2 = new Face2();
			face2.PKFace = pKFace;
			face2.FKFile = fKFile;
			face2.FKPerson = fKPerson;
			face2.Guid = guid;
			face2.Location = location;
			face2.FKMatchingFace = fKMatchingFace;
			face2.MatchingScore = matchingScore;
			return face2;
		}
		#endregion
		#region Primitive Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public long PKFace
		{
			get
			{
				return _PKFace;
			}
			set
			{
                if(_PKFace != value)
                {
                    ReportPropertyChanging("PKFace");
                    _PKFace = StructuralObject.SetValidValue(value, "PKFace");
                    ReportPropertyChanged("PKFace");
                }
			}
		}
		private long _PKFace;

		/// <summary>
		/// No Metadata Documentation available.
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
				ReportPropertyChanging("FKFile");
				_FKFile = StructuralObject.SetValidValue(value, "FKFile");
				ReportPropertyChanged("FKFile");
			}
		}
		private long _FKFile;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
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
				ReportPropertyChanging("FKPerson");
				_FKPerson = StructuralObject.SetValidValue(value, "FKPerson");
				ReportPropertyChanged("FKPerson");
			}
		}
		private long _FKPerson;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String Guid
		{
			get
			{
				return _Guid;
			}
			set
			{
				ReportPropertyChanging("Guid");
				_Guid = StructuralObject.SetValidValue(value, false, "Guid");
				ReportPropertyChanged("Guid");
			}
		}
		private global::System.String _Guid;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public int StateInternal
		{
			get
			{
				return _StateInternal;
			}
			internal set
			{
				ReportPropertyChanging("StateInternal");
				_StateInternal = StructuralObject.SetValidValue(value, "StateInternal");
				ReportPropertyChanged("StateInternal");
			}
		}
		private int _StateInternal = 0;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String Location
		{
			get
			{
				return _Location;
			}
			set
			{
				ReportPropertyChanging("Location");
				_Location = StructuralObject.SetValidValue(value, false, "Location");
				ReportPropertyChanged("Location");
			}
		}
		private global::System.String _Location;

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
				ReportPropertyChanging("IsManual");
				_IsManual = StructuralObject.SetValidValue(value, "IsManual");
				ReportPropertyChanged("IsManual");
			}
		}
		private Nullable<bool> _IsManual = false;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public long FKMatchingFace
		{
			get
			{
				return _FKMatchingFace;
			}
			set
			{
				ReportPropertyChanging("FKMatchingFace");
				_FKMatchingFace = StructuralObject.SetValidValue(value, "FKMatchingFace");
				ReportPropertyChanged("FKMatchingFace");
			}
		}
		private long _FKMatchingFace;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public double MatchingScore
		{
			get
			{
				return _MatchingScore;
			}
			set
			{
				ReportPropertyChanging("MatchingScore");
				_MatchingScore = StructuralObject.SetValidValue(value, "MatchingScore");
				ReportPropertyChanged("MatchingScore");
			}
		}
		private double _MatchingScore;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMemberAttribute()]
		public Nullable<long> FKOldFace
		{
			get
			{
				return _FKOldFace;
			}
			set
			{
				ReportPropertyChanging("FKOldFace");
				_FKOldFace = StructuralObject.SetValidValue(value, "FKOldFace");
				ReportPropertyChanged("FKOldFace");
			}
		}
		private Nullable<long> _FKOldFace;

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMemberAttribute()]
		public Nullable<int> UpgradeState
		{
			get
			{
				return _UpgradeState;
			}
			set
			{
				ReportPropertyChanging("UpgradeState");
				_UpgradeState = StructuralObject.SetValidValue(value, "UpgradeState");
				ReportPropertyChanged("UpgradeState");
			}
		}
		private Nullable<int> _UpgradeState = 0;

		/// <summary>
		/// Where the face comes from (a FaceSrcType value, e.g. a registered face).
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public int SrcType
		{
			get
			{
				return _SrcType;
			}
			set
			{
				ReportPropertyChanging("SrcType");
				_SrcType = StructuralObject.SetValidValue(value, "SrcType");
				ReportPropertyChanged("SrcType");
			}
		}
		private int _SrcType;

		/// <summary>
		/// The face's quality grade, which the face view can filter on.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public int Grade
		{
			get
			{
				return _Grade;
			}
			set
			{
				ReportPropertyChanging("Grade");
				_Grade = StructuralObject.SetValidValue(value, "Grade");
				ReportPropertyChanged("Grade");
			}
		}
		private int _Grade;
		#endregion

		#region State
		public FaceState State
		{
			get => (FaceState) StateInternal;
			set => StateInternal = (int) value;
		}
		#endregion

		/// <summary>
		/// Create a new face in the database context, will not be automatically saved
		/// </summary>
		public static Face2 CreateNewFace(Entities context, long fileKey, string guid, string faceLocation)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));

			var face = CreateFace2(0, fileKey, -1, guid, faceLocation, -1, 0.0);
			context.AddToFace2(face);
			return face;
		}

		static Face2()
		{
			FaceKeyQuery = new QueryAdapter1<Entities, long, Face2>((entities, key) => entities.Face2.Where(item => item.PKFace == key).FirstOrDefault());
			FileKeyQuery = new QueryAdapter1<Entities, long, IQueryable<Face2>>((entities, fileKey) => entities.Face2.Where(item => item.FKFile == fileKey));
		}

		private static QueryAdapter1<Entities, long, Face2> FaceKeyQuery;
		public static Face2 GetFace(Entities entities, long primaryKey)
		{
			return FaceKeyQuery.Invoke(entities, primaryKey);
		}

		private static QueryAdapter1<Entities, long, IQueryable<Face2>> FileKeyQuery;
		public static IQueryable<Face2> GetPhotoFaces(Entities entities, long fileKey)
		{
			return FileKeyQuery.Invoke(entities, fileKey);
		}
	}
}
