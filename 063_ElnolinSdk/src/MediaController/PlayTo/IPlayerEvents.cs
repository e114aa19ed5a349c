/*
 * An event holder that can hand its events over to another instance.
 */
namespace MediaController.PlayTo
{
    public interface IPlayerEvents
    {
        void TransferEventsTo(IPlayerEvents target);
    }
}
