#region Using Directives

using global::System.ComponentModel.Composition;

using global::Elnolin.Sdk.Helper;
using global::Elnolin.Sdk.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// A music last view: the music browsing view opened in one grouping mode (the mode is the item
    /// context of that view, as its view-mode selectors pass it).
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class ByGroupingModeLastView : global::Elnolin.Sdk.Features.LastView.SimpleLastView
    {
        [ImportingConstructor]
        public ByGroupingModeLastView(IMainViewModel mainView)
            : base(mainView)
        {
        }

        public MediaItemGroupingMode GroupingMode
        {
            get { return this.ItemContext is MediaItemGroupingMode mode ? mode : default(MediaItemGroupingMode); }
            set { this.ItemContext = value; }
        }
    }
}
