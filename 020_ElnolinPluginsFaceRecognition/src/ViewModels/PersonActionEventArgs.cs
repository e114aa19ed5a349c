using System;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What the user did to a person in a view; OldPersonName is the name before a rename.
    /// </summary>
    public class PersonActionEventArgs : EventArgs
    {
        public PersonActionEventArgs(FacesPersonViewModel person, PersonAction action, string oldPersonName)
        {
            Person = person;
            Action = action;
            OldPersonName = oldPersonName;
        }

        public FacesPersonViewModel Person { get; private set; }

        public PersonAction Action { get; private set; }

        public string OldPersonName { get; private set; }
    }
}
