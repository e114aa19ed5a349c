/*
 * Callback contract that is handed a ServiceResponse when a ready state changes.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using DesktopClientLib.ADB;

namespace DesktopClientLib.ServiceHttpClient
{
    public interface OnReadyStateChangeListener
    {
        bool OnReadyStateChanged(ServiceResponse response);
    }
}
