using BackItUp.Theme.Models;
using Microsoft.Practices.Prism.Events;

namespace BackItUp.Theme.Events
{
    /// <summary>
    /// To handle shell content changed event
    /// </summary>
    public class ShellContentChangedEvent : CompositePresentationEvent<ShellContent>
    {

    }
}
