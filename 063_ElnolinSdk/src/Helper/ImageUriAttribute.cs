using System;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The pack URI of the icon that stands for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class ImageUriAttribute : Attribute
    {
        public ImageUriAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }
}
