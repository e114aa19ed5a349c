namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using Ellemex.Framework.MediaLibrary.Helper;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Person")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class Person : EntityBase
    {
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKPerson
        {
            get
            {
                return _PKPerson;
            }
            set
            {
                if (_PKPerson != value)
                {
                    ReportPropertyChanging("PKPerson");
                    _PKPerson = StructuralObject.SetValidValue(value, "PKPerson");
                    ReportPropertyChanged("PKPerson");
                }
            }
        }
        private long _PKPerson;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKKeyFace
        {
            get
            {
                return _FKKeyFace;
            }
            set
            {
                ReportPropertyChanging("FKKeyFace");
                _FKKeyFace = StructuralObject.SetValidValue(value, "FKKeyFace");
                ReportPropertyChanged("FKKeyFace");
            }
        }
        private long _FKKeyFace;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string PersonName
        {
            get
            {
                return _PersonName;
            }
            set
            {
                ReportPropertyChanging("PersonName");
                _PersonName = StructuralObject.SetValidValue(value, false, "PersonName");
                ReportPropertyChanged("PersonName");
            }
        }
        private string _PersonName;
    
        #endregion
        public static Person CreateNewPerson(Entities context, string personName, long personFaceKey)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            Person person = CreatePerson(0, personFaceKey, personName);
            context.AddToPerson(person);
            return person;
        }

        public static Person GetPerson(Entities entities, long primaryKey)
        {
            return PersonKeyQuery.Invoke(entities, primaryKey);
        }

        private static readonly QueryAdapter1<Entities, long, Person> PersonKeyQuery
            = new QueryAdapter1<Entities, long, Person>((entities, key) => entities.Person.Where(item => item.PKPerson == key).FirstOrDefault());

        /// <summary>
        /// Create a new Person object.
        /// </summary>
        /// <param name="pKPerson">Initial value of the PKPerson property.</param>
        /// <param name="fKKeyFace">Initial value of the FKKeyFace property.</param>
        /// <param name="personName">Initial value of the PersonName property.</param>
        public static Person CreatePerson(long pKPerson, long fKKeyFace, string personName)
        {
            Person person = new Person();
            person.PKPerson = pKPerson;
            person.FKKeyFace = fKKeyFace;
            person.PersonName = personName;
            return person;
        }
    }
    
    /// <summary>
    /// Class that represents the event arguments used when the Person changes.
    /// </summary>
    public class PersonChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the PersonChangedEventArgs class.
        /// </summary>
        public PersonChangedEventArgs(
            IEnumerable<Person> addedPersons,
            IEnumerable<EntityWithModifications<Person>> modifiedPersons,
            IEnumerable<Person> deletedPersons)
        {
            Added = addedPersons;
            Modified = modifiedPersons;
            Deleted = deletedPersons;
        }

        /// <summary>
        /// Gets the added Person objects.
        /// </summary>
        public IEnumerable<Person> Added { get; private set; }
        
        /// <summary>
        /// Gets the modified Person objects.
        /// </summary>
        public IEnumerable<EntityWithModifications<Person>> Modified { get; private set; }

        /// <summary>
        /// Gets the deleted Person objects.
        /// </summary>
        public IEnumerable<Person> Deleted { get; private set; }
    }
}
