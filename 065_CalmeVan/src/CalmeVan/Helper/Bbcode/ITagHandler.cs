using System.Collections.Generic;
using System.Windows.Documents;

namespace CalmeVan.helper.Bbcode
{
    /// <summary>
    ///     Interface for bbcode handlers
    /// </summary>
    public interface ITagHandler
    {
        /// <summary>
        /// Checks whether the current handler can handle current tag under <c>Peek</c> operation
        /// </summary>
        /// <returns>boolean</returns>
        bool CanHandle();

        /// <summary>
        /// Generate <see cref="Inline"/> element 
        /// </summary>
        /// <returns>Inline element</returns>
        Inline Handle();

        /// <summary>
        /// Checks whether the current tag is part of a closing tag
        /// </summary>
        /// <returns>boolean</returns>
        bool IsClosing();

        /// <summary>
        /// Required to return all the closing tag on which this handler will operate. This is needed to implement one
        /// to many relation between tags and handler. See <see cref="BbcodeBuffer"/> for more details.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> ExclusiveTags();
    }
}
