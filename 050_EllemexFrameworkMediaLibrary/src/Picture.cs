using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// A picture that face clusters come from.
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="Model", Name="Picture")]
	[DataContractAttribute(IsReference=true)]
	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
	public class Picture : EntityBase
	{
		#region Primitive Properties

		/// <summary>
		/// The picture's key.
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
		#endregion
	}
}
