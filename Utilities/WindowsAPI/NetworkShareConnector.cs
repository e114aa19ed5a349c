using System;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// Connects to and disconnects from a network share, asking the user for credentials where
    /// the share needs them.
    /// </summary>
    public static class NetworkShareConnector
    {
        /// <summary>Connects the remote path, under the local name when one is given.</summary>
        public static WinError ConnectToRemote(IntPtr owner, string localName, string remoteName, bool promptUser)
        {
            var resource = new MprAPI.NETRESOURCE
            {
                dwType = MprAPI.ResourceType.RESOURCETYPE_DISK,
                lpLocalName = string.IsNullOrEmpty(localName) ? null : localName,
                lpRemoteName = remoteName
            };
            int flags = promptUser ? MprAPI.CONNECT_INTERACTIVE | MprAPI.CONNECT_PROMPT : 0;
            return (WinError)MprAPI.WNetAddConnection3(owner, resource, null, null, flags);
        }

        public static WinError DisconnectRemote(string remoteName)
        {
            if (string.IsNullOrEmpty(remoteName))
                return WinError.ERROR_SUCCESS;
            return (WinError)MprAPI.WNetCancelConnection2(remoteName, 0, true);
        }
    }
}
