#region Using Directives

using global::System.ComponentModel.Composition;

using global::Elnolin.Sdk.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// Exported NonShared (as SimpleLastView) so that every contract asking for a content view gets a
    /// separate instance with its own Name, TargetView and view modes.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class ContentLastView : global::Elnolin.Sdk.Features.LastView.ContentLastView
    {
        [ImportingConstructor]
        public ContentLastView(IMainViewModel mainView)
            : base(mainView)
        {
        }
    }
}
