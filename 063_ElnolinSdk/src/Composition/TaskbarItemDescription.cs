using System.Collections.Generic;
using System.Windows;

namespace Elnolin.Sdk.Composition
{
    /// <summary>
    /// Priority sets the order; Factory builds the element; BalloonTipFactories may be null.
    /// </summary>
    public class TaskbarItemDescription : ITaskbarItemDescription
    {
        public int Priority { get; set; }

        /// <summary>
        ///   Needs to be independent from other items. If 0, it will use the given 
        ///   <see cref="Priority"/>, otherwise there will be some 
        ///   extra space added before this item to push it to the right.
        /// </summary>
        public double Precedence { get; set; }

        /// <summary>
        /// May be null when there are no balloon tips, as in BuildCreateNewTaskbarItem.
        /// </summary>
        public IEnumerable<IFactory<FrameworkElement>> BalloonTipFactories { get; set; }

        public IFactory<FrameworkElement> Factory { get; set; }
    }
}
