using System;
using System.ComponentModel;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Localize Description attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Resource identifier of the description.
        /// </summary>
        private readonly string id;

        /// <summary>
        /// Intializes a new instance of the LocalizableDescriptionAttribute class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public LocalizableDescriptionAttribute(string id)
            : base(id)
        {
            // The key is kept here because the base class holds it only as a raw description
            // string.
            this.id = id;
        }

        /// <summary>
        /// Gets the value as description. 
        /// </summary>
        public override string Description
        {
            get
            {
                // The text is looked up on every read, not once when the attribute is created.
                return StringLoader.LoadString(this.id);
            }
        }

        /// <summary>
        /// Gets the Localizable Description.
        /// </summary>
        public string Id
        {
            get
            {
                // Returns the resource key, not the localized text.
                return this.id;
            }
        }
    }
}
