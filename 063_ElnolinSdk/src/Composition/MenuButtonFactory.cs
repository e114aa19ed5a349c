/*
 * Produces CompositionMenuButton instances by overriding CreateButton, then adds menu-specific
 * settings after the base build.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.Composition
{
    public class MenuButtonFactory : ButtonFactory
    {
        public string ButtonId { get; set; }
        
        public Style ContextMenuStyle { get; set; }

        /// <summary>
        /// The base build calls CreateButton, so the cast succeeds unless CreateButton is
        /// overridden again; the fallback MenuButtonStyle is applied after PostCreate has already
        /// run.
        /// </summary>
        public override Control Create(object dataContext)
        {
            var button = base.Create(dataContext) as CompositionMenuButton;
            Trace.Assert(button != null, "MenuButtonFactory fatal error");
            button.Style = Style ?? Application.Current.Resources["MenuButtonStyle"] as Style;
            button.ButtonId = ButtonId;
            button.ContextMenuStyle = ContextMenuStyle;
            return button;
        }

        protected override ButtonBase CreateButton()
        {
            return new CompositionMenuButton();
        }
    }
}
