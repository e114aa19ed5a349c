/*
 * Keeps a snapshot of this machine's IPv4 addresses and, whenever the system reports an address
 * change, compares a fresh snapshot with it and calls the listeners once per address that appeared
 * or disappeared. The system event is hooked only while at least one listener is subscribed. The
 * listener list and the snapshot are changed under one lock, while the listeners are called
 * outside it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Utilities.Common
{
    /// <summary>
    /// Tells its listeners which IPv4 addresses of this machine came or went when the network
    /// changes.
    /// </summary>
    public static class IPHelper
    {
        private static readonly object sync = new object();
        private static NetworkAddressChangedEventHandler handlers;
        private static HashSet<string> knownAddresses;

        public static event NetworkAddressChangedEventHandler NetworkAddressChanged
        {
            add
            {
                lock (sync)
                {
                    if (handlers == null)
                    {
                        // The first subscriber takes the baseline before the system event is
                        // hooked, so the first change already has something to compare with.
                        knownAddresses = GetLocalAddresses();
                        NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                    }
                    handlers += value;
                }
            }
            remove
            {
                lock (sync)
                {
                    handlers -= value;
                    // Removing the last listener leaves the delegate null, which unhooks the
                    // system event; a later subscriber takes a new baseline.
                    if (handlers == null)
                        NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                }
            }
        }

        /// <summary>The IPv4 addresses of the machine's interfaces that are up.</summary>
        public static HashSet<string> GetLocalAddresses()
        {
            return new HashSet<string>(NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()));
        }

        private static void OnNetworkAddressChanged(object sender, System.EventArgs e)
        {
            NetworkAddressChangedEventHandler toCall;
            // Interfaces are queried before the lock is taken, so a slow query never blocks
            // subscribing or unsubscribing.
            HashSet<string> now = GetLocalAddresses();
            List<string> added, removed;
            lock (sync)
            {
                added = now.Except(knownAddresses).ToList();
                removed = knownAddresses.Except(now).ToList();
                knownAddresses = now;
                toCall = handlers;
            }
            if (toCall == null)
                return;
            // Removals are reported before additions; each call passes the address text, with
            // false for an address that went and true for one that came.
            foreach (string ip in removed)
                toCall(ip, false);
            foreach (string ip in added)
                toCall(ip, true);
        }
    }
}
