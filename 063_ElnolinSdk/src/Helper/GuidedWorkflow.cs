namespace Elnolin.Sdk.Helper
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a GuidedWorkflow workflow
    /// </summary>
    public class GuidedWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GuidedWorkflow"/> class.
        /// </summary>
        /// <param name="key">Localization key of workflow</param>
        /// <param name="associatedViews">Uris of the screens that could contain the workflow.</param>
        public GuidedWorkflow(string key, params string[] associatedViews)
        {
            // Values are stored as given, with no null check. A call without views gives an empty
            // array, so the workflow has no screen.
            this.Key = key;
            this.AssociatedViews = associatedViews;
        }

        /// <summary>
        /// Gets the localization key of the workflow
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the collection of screens that can hold a hint of the
        /// workflow. It will be displayed at most once per view.
        /// </summary>
        public IEnumerable<string> AssociatedViews { get; private set; }

        /// <summary>
        /// Prints this object (for debugging purposes).
        /// </summary>
        /// <returns>The localization key.</returns>
        public override string ToString()
        {
            // Returns null when the key was null.
            return this.Key;
        }
    }
}
