using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// A cluster of faces: the faces that face detection found on one picture, filed under a face group.
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="Model", Name="Cluster")]
	[DataContractAttribute(IsReference=true)]
	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
	public class Cluster : EntityBase
	{
		#region Primitive Properties

		/// <summary>
		/// The cluster's key.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public long Key
		{
			get
			{
				return _Key;
			}
			set
			{
				ReportPropertyChanging("Key");
				_Key = StructuralObject.SetValidValue(value, "Key");
				ReportPropertyChanged("Key");
			}
		}
		private long _Key;

		/// <summary>
		/// The picture the faces were found on.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public long PictureKey
		{
			get
			{
				return _PictureKey;
			}
			set
			{
				ReportPropertyChanging("PictureKey");
				_PictureKey = StructuralObject.SetValidValue(value, "PictureKey");
				ReportPropertyChanged("PictureKey");
			}
		}
		private long _PictureKey;

		/// <summary>
		/// The face group the cluster belongs to.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public long GroupKey
		{
			get
			{
				return _GroupKey;
			}
			set
			{
				ReportPropertyChanging("GroupKey");
				_GroupKey = StructuralObject.SetValidValue(value, "GroupKey");
				ReportPropertyChanged("GroupKey");
			}
		}
		private long _GroupKey;
		#endregion
	}
}
