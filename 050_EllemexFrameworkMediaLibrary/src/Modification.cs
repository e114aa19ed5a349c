/*
 * Holds one property's value before and after a change, as read from an ObjectStateEntry.
 */
namespace Ellemex.Framework.MediaLibrary
{
    public class Modification
    {
        public Modification(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
