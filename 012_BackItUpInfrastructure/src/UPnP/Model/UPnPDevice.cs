/*
 * Describes a network device found by discovery, and turns its IP address into a UNC root for
 * browsing that machine's Windows shares. SearchSharedPaths refills SharedPathList by enumerating
 * network resources under that root. ToString renders the device as indented JSON, using
 * converters for the address types.
 */
using BackItUp.NLogger;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Utilities.Common;
using Utilities.Converter;
using Utilities.WindowsAPI;

namespace BackItUp.Infrastructure.UPnP.Model
{
    public class UPnPDevice
    {
        public string Id { get; set; }
        public string FriendlyName { get; set; }
        public bool IsRootDevice { get; set; }
        public string RootHostName { get; set; }
        public IPAddress IPAddress { get; set; }
        public string IP
        {
            // IPAddress must be set before IP or AccessablePath is read.
            get { return this.IPAddress.ToString(); }
        }

        /// <summary>
        /// Returns a UNC server root. An IPv4 address gives, for example, \\192.168.1.5. An IPv6
        /// address has its colons replaced with dashes under ipv6-literal.net, so fe80::1 becomes
        /// \\fe80--1.ipv6-literal.net. Any other address family gives an empty string.
        /// </summary>
        public string AccessablePath
        {
            get
            {
                string myAddressStr = string.Empty;
                switch (IPAddress.AddressFamily)
                {
                    case AddressFamily.InterNetwork:
                        myAddressStr = "\\\\" + IP;
                        break;
                    case AddressFamily.InterNetworkV6:
                        myAddressStr = "\\\\" + IP.Replace(":", "-") + ".ipv6-literal.net";
                        break;
                    default:
                        break;
                }

                return myAddressStr;
            }
        }

        public IList<string> SharedPathList { get; set; } = new List<string>();

        /// <summary>
        /// Private and used only by ToString.
        /// </summary>
        private JsonSerializerSettings settings = new JsonSerializerSettings();

        public UPnPDevice()
        {
            this.settings.Converters.Add(new IPAddressConverter());
            this.settings.Converters.Add(new IPEndPointConverter());
            this.settings.Formatting = Formatting.Indented;
        }

        public void SearchSharedPaths()
        { 
            try
            {
                // The list is emptied first, so after a failure it may be empty or hold only the
                // shares found before the error.
                SharedPathList.Clear();

                MprAPI.NETRESOURCE netResource = new MprAPI.NETRESOURCE();
                netResource.lpRemoteName = AccessablePath;
                netResource.dwScope = MprAPI.ResourceScope.RESOURCE_GLOBALNET;
                netResource.dwType = MprAPI.ResourceType.RESOURCETYPE_DISK;
                netResource.dwUsage = MprAPI.ResourceUsage.CONTAINER | MprAPI.ResourceUsage.CONNECTABLE | MprAPI.ResourceUsage.RESOURCE_SHAREABLE;

                var netEnumerator = new NetResourceEnumerator();
                netEnumerator.EnumerateAll(netResource,
                    MprAPI.ResourceScope.RESOURCE_GLOBALNET,
                    MprAPI.ResourceType.RESOURCETYPE_ANY,
                    MprAPI.ResourceUsage.CONNECTABLE | MprAPI.ResourceUsage.CONTAINER | MprAPI.ResourceUsage.RESOURCE_SHAREABLE
                    );
                IEnumerator myEnumerator = netEnumerator.Resources;

                while (myEnumerator.MoveNext())
                {
                    MprAPI.NETRESOURCE member = myEnumerator.Current as MprAPI.NETRESOURCE;

                    // Only entries whose display type is a share are kept. Their full remote
                    // names, such as a server root followed by a share name, are added in the
                    // order the enumerator returns them.
                    if (member.dwDisplayType == MprAPI.ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE)
                    {
                        SharedPathList.Add(member.lpRemoteName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Enumeration errors are logged but not rethrown, so callers get no signal beyond
                // the list's contents.
                LogHelper.DefaultLogger.Error("NetResourceEnumerator search exception", ex);
            }
        }

        public override string ToString()
        {
            try
            {
                // The address converters are needed because IPAddress is serialized as one of the
                // device's properties. On failure, the method returns an empty string instead of
                // throwing.
                return JsonConvert.SerializeObject(this, settings);
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Debug("UPnPDevice ToString", ex);

                return string.Empty;
            }
        }
    }
}
