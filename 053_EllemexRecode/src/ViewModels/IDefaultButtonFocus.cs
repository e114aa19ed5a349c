/*
 * Internal contract with one method in event-handler form for moving focus to a default button.
 */
using System;

namespace Ellemex.Recode.ViewModels
{
    internal interface IDefaultButtonFocus
    {
        void FireMoveFocusToDefaultButtonEvent(object sender, EventArgs e);
    }
}
