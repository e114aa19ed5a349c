using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Asks the view to move the keyboard focus to its default button.
    /// </summary>
    public delegate void MoveFocusToDefaultButton(object sender, EventArgs e);
}
