/*
 * Attaches a view-model type to a property, at most once per property, not inherited, storing the
 * type as given.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class PlayingViewModelAttribute : Attribute
    {
        public PlayingViewModelAttribute(Type viewModelType)
        {
            this.ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; private set; }
    }
}
