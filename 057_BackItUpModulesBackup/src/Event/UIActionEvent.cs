/*
 * Generic Prism event; each type argument T makes a separate event carrying UIActionEventArgs<T>.
 */
using Microsoft.Practices.Prism.Events;

namespace BackItUp.Modules.Backup.Event
{
    public class UIActionEvent<T> : CompositePresentationEvent<UIActionEventArgs<T>> { }
}
