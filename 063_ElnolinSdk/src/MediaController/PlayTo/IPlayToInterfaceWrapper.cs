/*
 * A wrapper that can disconnect and dispose the object it holds.
 */
using Ellemex.MediaLibrary;

namespace MediaController.PlayTo
{
    public interface IPlayToInterfaceWrapper
    {
        void DisconnectAndDisposeInnerObject();
    }
}
