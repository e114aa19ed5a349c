/*
 * Event data that pairs a change kind with the Person2 it concerns. Both are set once in the
 * constructor, and the private setters keep other classes from changing them.
 */
using System;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// A person that FaceOperations changed.
    /// </summary>
    public class PersonDataChangedEventArgs : EventArgs
    {
        public PersonDataChangedEventArgs(FaceDataChangedType changedType, Person2 person)
        {
            ChangedType = changedType;
            Person = person;
        }

        public FaceDataChangedType ChangedType { get; private set; }

        public Person2 Person { get; private set; }
    }
}
