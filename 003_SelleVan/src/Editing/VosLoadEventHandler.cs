/*
 * Passes completion codes from NEEPro callbacks into a TaskCompletionSource, setting the result on
 * the application's dispatcher thread. OnLoadCompleted and OnVosInferCreated complete the same
 * task, and because TrySetResult is used, the first code to arrive is the one kept.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using NEEPro;

namespace SelleVan.Editing
{
    public class VosLoadEventHandler : IVosLoadEvent
    {
        private readonly TaskCompletionSource<int> _tcs;
        private readonly Dispatcher _dispatcher;

        public VosLoadEventHandler(TaskCompletionSource<int> tcs)
        {
            _tcs = tcs;
            // Read from Application.Current when the handler is constructed. Invoke blocks the
            // calling thread until the result has been set on that dispatcher.
            _dispatcher = Application.Current.Dispatcher;
        }

        public void OnLoadCompleted(int hr)
        {
            if (_dispatcher.CheckAccess())
            {
                _tcs.TrySetResult(hr);
                return;
            }
            _dispatcher.Invoke(() => _tcs.TrySetResult(hr));
        }

        public void OnVosInferCreated(int hr)
        {
            if (_dispatcher.CheckAccess())
            {
                _tcs.TrySetResult(hr);
                return;
            }
            _dispatcher.Invoke(() => _tcs.TrySetResult(hr));
        }
    }
}
