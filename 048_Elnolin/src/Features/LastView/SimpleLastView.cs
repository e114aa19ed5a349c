/*
 * Registers the SDK's SimpleLastView with the composition container as a NonShared export, so each
 * request builds a new instance from the imported main view model.
 */
#region Using Directives

using global::System.ComponentModel.Composition;

using global::Elnolin.Sdk.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class SimpleLastView : global::Elnolin.Sdk.Features.LastView.SimpleLastView
    {
        [ImportingConstructor]
        public SimpleLastView(IMainViewModel mainView)
            : base(mainView)
        {
            
        }
    }
}
