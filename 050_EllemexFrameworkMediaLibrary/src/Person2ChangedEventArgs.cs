/*
 * Carries the added, modified and deleted Person2 entities of one change, with modified ones
 * wrapped in EntityWithModifications; the sequences are stored as given, so lazy ones are
 * evaluated when read.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    public class Person2ChangedEventArgs : EventArgs
    {
        public Person2ChangedEventArgs(IEnumerable<Person2> addedPersons, IEnumerable<EntityWithModifications<Person2>> modifiedPersons, IEnumerable<Person2> deletedPersons)
        {
            Added = addedPersons;
            Modified = modifiedPersons;
            Deleted = deletedPersons;
        }

        public IEnumerable<Person2> Added { get; private set; }
        public IEnumerable<EntityWithModifications<Person2>> Modified { get; private set; }
        public IEnumerable<Person2> Deleted { get; private set; }
    }

}
