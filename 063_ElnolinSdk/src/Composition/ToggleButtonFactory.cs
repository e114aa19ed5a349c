/*
 * Builds ToggleButton instances; every other step comes unchanged from ButtonFactory.Create.
 */
using System.Windows.Controls.Primitives;

namespace Elnolin.Sdk.Composition
{
    public class ToggleButtonFactory : ButtonFactory
    {
        protected override ButtonBase CreateButton()
        {
            return new ToggleButton();
        }
    }
}
