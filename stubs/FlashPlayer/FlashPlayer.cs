// Stand-in for the Adobe Flash Player ActiveX control (Shockwave Flash, AxShockwaveFlashObjects.AxShockwaveFlash),
// which the module host (059, ModuleControl) holds as FlashPlayer. Flash Player no longer exists; this is a plain
// Windows Forms control with the members the host uses: FlashVars, LoadMovie, CallFunction, SetReturnValue and the
// FlashCall event. It runs no SWF. What a loaded movie would do through ExternalInterface is open to the code that
// plays the movie's part: AddCallback registers a function the host may call (ExternalInterface.addCallback), and
// RaiseFlashCall calls the host (ExternalInterface.call) and gives back the value the host set.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface
{
    public class FlashPlayer : Control
    {
        /// <summary>E_FAIL, what the player's CallFunction returns when the movie has no such function.</summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        private readonly Dictionary<string, Func<string, string>> _callbacks = new Dictionary<string, Func<string, string>>();
        private string _returnValue;

        /// <summary>The variables handed to the movie when it loads.</summary>
        public string FlashVars { get; set; }

        /// <summary>The movie last loaded; null until LoadMovie.</summary>
        public string Movie { get; private set; }

        /// <summary>Raised when the movie calls the host; the host answers through SetReturnValue.</summary>
        public event EventHandler<FlashCallEventArgs> FlashCall;

        /// <summary>Loads a movie, dropping the functions the previous one had registered.</summary>
        public void LoadMovie(int layer, string url)
        {
            Movie = url;
            _callbacks.Clear();
        }

        /// <summary>
        /// Calls a function of the movie with an ExternalInterface invoke request and gives back its answer.
        /// Throws COMException (E_FAIL), as the player does, when no movie is loaded or the movie has no such function.
        /// </summary>
        public string CallFunction(string request)
        {
            XmlDocument invoke = new XmlDocument();
            invoke.LoadXml(request);
            Func<string, string> callback;
            if (Movie == null || invoke.DocumentElement == null || !_callbacks.TryGetValue(invoke.DocumentElement.GetAttribute("name"), out callback))
            {
                throw new COMException("Error HRESULT E_FAIL has been returned from a call to a COM component.", E_FAIL);
            }
            return callback(request);
        }

        /// <summary>Sets the answer to the movie's current call to the host.</summary>
        public void SetReturnValue(string returnValue)
        {
            _returnValue = returnValue;
        }

        /// <summary>The movie's side: registers a function the host can call (ExternalInterface.addCallback).</summary>
        public void AddCallback(string functionName, Func<string, string> callback)
        {
            _callbacks[functionName] = callback;
        }

        /// <summary>The movie's side: calls the host with an invoke request (ExternalInterface.call) and gives back its answer.</summary>
        public string RaiseFlashCall(string request)
        {
            _returnValue = null;
            EventHandler<FlashCallEventArgs> handler = FlashCall;
            if (handler != null)
            {
                handler(this, new FlashCallEventArgs(request));
            }
            return _returnValue;
        }
    }
}
