using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Entity.Core.Objects.DataClasses;
using System.CodeDom.Compiler;
namespace Ellemex.Framework.MediaLibrary
{
	[EdmEntityType(NamespaceName="Model", Name="FaceGroup2")]
	[Serializable()]
	[DataContract(IsReference=true)]
	[GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
	public class FaceGroup2 : EntityBase
	{
		public FaceGroupSortingMode FaceGroupSortingMode
		{
			get { return (FaceGroupSortingMode) this.SortingMode; }
			set { this.SortingMode = (Int32) value;  }
		}

		public static FaceGroup2 CreateNewFaceGroup(Entities context, string groupName, FaceGroupSortingMode sortingMode, long groupType)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			FaceGroup2 newGroup = CreateFaceGroup2(0, groupName, groupType);

			newGroup.FaceGroupSortingMode = sortingMode;
			context.AddToFaceGroup2(newGroup);
			context.MediaLibrary.Save(true);

			return newGroup;
		}
		
		static QueryAdapter1<Entities, long, FaceGroup2> FaceGroupKeyQuery = 
			new QueryAdapter1<Entities, long, FaceGroup2>(
				(entities, key) =>	entities.FaceGroup2
									.Where(item => item.PKGroup == key)
									.FirstOrDefault()
				);

		public static FaceGroup2 GetFaceGroup(Entities entities, long primaryKey)
		{
			return FaceGroupKeyQuery.Invoke(entities, primaryKey);
		}

		public GroupTypeValue GroupTypeValue
		{
			get { return (GroupTypeValue) GroupType;	}
		}

		/// <summary>
		/// Create a new FaceGroup2 object.
		/// </summary>
		/// <param name="pKGroup">Initial value of the PKGroup property.</param>
		/// <param name="groupName">Initial value of the GroupName property.</param>
		/// <param name="groupType">Initial value of the GroupType property.</param>
		public static FaceGroup2 CreateFaceGroup2(global::System.Int64 pKGroup, global::System.String groupName, global::System.Int64 groupType)
		{
			FaceGroup2 faceGroup2 = new FaceGroup2();
			faceGroup2.PKGroup = pKGroup;
			faceGroup2.GroupName = groupName;
			faceGroup2.GroupType = groupType;
			return faceGroup2;
		}
		#region Primitive Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 PKGroup
		{
			get
			{
				return _PKGroup;
			}
			set
			{
				if (_PKGroup != value)
				{
					this.ReportPropertyChanging("PKGroup");
					_PKGroup = StructuralObject.SetValidValue(value, "PKGroup");
					this.ReportPropertyChanged("PKGroup");
				}
			}
		}
		private global::System.Int64 _PKGroup;
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String GroupName
		{
			get
			{
				return _GroupName;
			}
			set
			{
				this.ReportPropertyChanging("GroupName");
				_GroupName = StructuralObject.SetValidValue(value, false, "GroupName");
				this.ReportPropertyChanged("GroupName");
			}
		}
		private global::System.String _GroupName;
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int32 SortingMode
		{
			get
			{
				return _SortingMode;
			}
			set
			{
				this.ReportPropertyChanging("SortingMode");
				_SortingMode = StructuralObject.SetValidValue(value, "SortingMode");
				this.ReportPropertyChanged("SortingMode");
			}
		}
		private global::System.Int32 _SortingMode = 0;
public FaceGroup2()
{
}

		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public global::System.Int64 GroupType
		{
			get
			{
				return _GroupType;
			}
			set
			{
				this.ReportPropertyChanging("GroupType");
				_GroupType = StructuralObject.SetValidValue(value, "GroupType");
				this.ReportPropertyChanged("GroupType");
			}
		}
		private global::System.Int64 _GroupType;
		#endregion
	}
}
