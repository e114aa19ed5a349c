using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Entity.Core.Objects.DataClasses;
using System.CodeDom.Compiler;
namespace Ellemex.Framework.MediaLibrary
{
	[EdmEntityType(NamespaceName="Model", Name="Person2")]
	[Serializable()]
	[DataContract(IsReference=true)]
	[GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
	public class Person2 : EntityBase
	{
		public static Person2 CreateNewPerson(Entities context, string personName, long personFaceKey)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			Person2 newPerson = CreatePerson2(0, personFaceKey, personName);

			context.AddToPerson2(newPerson);

			return newPerson;
		}

		static QueryAdapter1<Entities, long, Person2> PersonKeyQuery = 
			new QueryAdapter1<Entities, long, Person2>(
				(entities, key) =>	entities.Person2
									.Where(item => item.PKPerson == key)
									.FirstOrDefault()
				);

		public static Person2 GetPerson(Entities entities, long primaryKey)
		{
			return PersonKeyQuery.Invoke(entities, primaryKey);
		}

		/// <summary>
		/// Create a new Person2 object.
		/// </summary>
		/// <param name="pKPerson">Initial value of the PKPerson property.</param>
		/// <param name="fKKeyFace">Initial value of the FKKeyFace property.</param>
		/// <param name="personName">Initial value of the PersonName property.</param>
		public static Person2 CreatePerson2(global::System.Int64 pKPerson, global::System.Int64 fKKeyFace, global::System.String personName)
		{
			Person2 person2 = new Person2();
			person2.PKPerson = pKPerson;
			person2.FKKeyFace = fKKeyFace;
			person2.PersonName = personName;
			return person2;
		}
		#region Primitive Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 PKPerson
		{
			get
			{
				return _PKPerson;
			}
			set
			{
				if (_PKPerson != value)
				{
					this.ReportPropertyChanging("PKPerson");
					_PKPerson = StructuralObject.SetValidValue(value, "PKPerson");
					this.ReportPropertyChanged("PKPerson");
				}
			}
		}
		private global::System.Int64 _PKPerson;
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 FKKeyFace
		{
			get
			{
				return _FKKeyFace;
			}
			set
			{
				this.ReportPropertyChanging("FKKeyFace");
				_FKKeyFace = StructuralObject.SetValidValue(value, "FKKeyFace");
				this.ReportPropertyChanged("FKKeyFace");
			}
		}
		private global::System.Int64 _FKKeyFace;
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String PersonName
		{
			get
			{
				return _PersonName;
			}
			set
			{
				this.ReportPropertyChanging("PersonName");
				_PersonName = StructuralObject.SetValidValue(value, false, "PersonName");
				this.ReportPropertyChanged("PersonName");
			}
		}
		private global::System.String _PersonName;
public Person2()
{
}
		#endregion
	}
}
