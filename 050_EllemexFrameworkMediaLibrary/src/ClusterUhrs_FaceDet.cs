using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// A cluster that the face previews leave out (one row per cluster).
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="Model", Name="ClusterUhrs_FaceDet")]
	[DataContractAttribute(IsReference=true)]
	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
	public class ClusterUhrs_FaceDet : EntityBase
	{
		#region Primitive Properties

		/// <summary>
		/// The cluster left out.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public long ClusterKey
		{
			get
			{
				return _ClusterKey;
			}
			set
			{
				ReportPropertyChanging("ClusterKey");
				_ClusterKey = StructuralObject.SetValidValue(value, "ClusterKey");
				ReportPropertyChanged("ClusterKey");
			}
		}
		private long _ClusterKey;
		#endregion
	}
}
