/*
 * Opens, checks and removes Windows Firewall access for the service through the HNetCfg COM
 * objects. On Vista and newer it works with firewall rules in a fixed rule group through the
 * FwPolicy2 interface; on older systems it uses the FwMgr profile's globally open ports and
 * authorized applications. IsBlockedByFW walks the inbound rules for the running executable to
 * decide whether the PUBLIC profile blocks the port. The static IsGlobalPortAdded and PortToAdd
 * record what AddPort did and limit what DeletePort will remove. Every method except
 * IsApplicationIncluded catches exceptions and falls back to a fixed result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NBService;
using System.Collections;

namespace NBWcfRestLib
{
    public class WindowsFirewallHelper
    {
        /// <summary>
        /// Starts as true, is set to true after a successful legacy open-port add, and to false
        /// when AddPort throws. DeletePort removes a port only while it is true.
        /// </summary>
        public static bool IsGlobalPortAdded
        {
            get
            {
                return isGlobalPortAdded;
            }
            set
            {
                isGlobalPortAdded = value;
            }
        }

        /// <summary>
        /// Example: with the defaults, DeletePort(8231, ...) removes that open port. After
        /// AddPort(9000, ...) throws, PortToAdd is 9000 but IsGlobalPortAdded is false, so
        /// DeletePort removes nothing until a later legacy add succeeds.
        /// </summary>
        public static int PortToAdd
        {
            get
            {
                return portToAdd;
            }
            set
            {
                portToAdd = value;
            }
        }

        public static void AddPort(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                // always allow if named service and port is already allowed, suck as when uninstall the nbbackupmobile remains the firewall rule.
                if (IsServiceAllowedByFW(name, port, protocol))
                {
                    // Nothing is added when IsServiceAllowedByFW answers true, and that includes
                    // the case where the check itself threw.
                    return;
                }

                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    // On Vista and newer it builds an allow rule for TCP and the running
                    // executable's path, limited to the domain and private profiles. The rule goes
                    // into the fixed group, so the group check in IsServiceAllowedByFW finds it
                    // next time.
                    NetFwTypeLib.INetFwRule firewallRule = (NetFwTypeLib.INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));

                    firewallRule.Enabled = true;
                    firewallRule.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                    firewallRule.Protocol = 6; // 6: TCP, 17: UDP; NET_FW_IP_PROTOCOL_TCP
                    firewallRule.Name = name;

                    firewallRule.Grouping = "Ellemex BackItUp Service";
                    firewallRule.ApplicationName = Process.GetCurrentProcess().MainModule.FileName;

                    //Profiles property selects the firewall profiles to which this firewall rule object is applied, 
                    // whether the system is connected to a domain network(NET_FW_PROFILE2_DOMAIN), a private network 
                    //(NET_FW_PROFILE2_PRIVATE), or a public network(NET_FW_PROFILE2_PUBLIC).
                    NetFwTypeLib.INetFwPolicy2 firewallPolicy = (NetFwTypeLib.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    firewallRule.Profiles = (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN |
                        (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE;

                    // The rule is added only if the policy exposes a rules collection, but the
                    // group is enabled for the rule's profiles either way.
                    if (firewallPolicy.Rules != null)
                    {
                        firewallPolicy.Rules.Add(firewallRule);
                    }

                    firewallPolicy.EnableRuleGroup((int)firewallRule.Profiles, firewallRule.Grouping, true);
                }
                else
                {
                    // On older Windows it opens the given port and protocol globally for every
                    // scope in the current profile, then records success in IsGlobalPortAdded.
                    NetFwTypeLib.INetFwMgr firewallMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                    NetFwTypeLib.INetFwOpenPort openPort = (NetFwTypeLib.INetFwOpenPort)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwOpenPort"));

                    openPort.Name = name;
                    openPort.Port = port;
                    openPort.Protocol = (NetFwTypeLib.NET_FW_IP_PROTOCOL_)protocol;

                    openPort.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                    openPort.Enabled = true;

                    firewallMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(openPort);

                    IsGlobalPortAdded = true;
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);

                // With the failed port recorded and IsGlobalPortAdded false, a later DeletePort
                // removes nothing.
                PortToAdd = port;
                IsGlobalPortAdded = false;
            }
        }

        
        private static bool isGlobalPortAdded = true;

        private static readonly int defaultPort = 8231;
        private static int portToAdd = defaultPort;


        /// <summary>
        /// Decides whether AddPort can skip adding. On Vista and newer, an enabled rule group for
        /// the current profile types returns true at once. Otherwise the PRIVATE, DOMAIN and PUBLIC
        /// profiles are each tested: the profile must be among the current types and the policy's
        /// value for it must be true. If none passes, the method returns true; if one passes, it
        /// goes on to the legacy open-port scan.
        /// </summary>
        private static bool IsServiceAllowedByFW(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    NetFwTypeLib.INetFwPolicy2 firewalPolicy = (NetFwTypeLib.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    if (firewalPolicy != null && firewalPolicy.IsRuleGroupEnabled(firewalPolicy.CurrentProfileTypes, "Ellemex BackItUp Service"))
                    {
                        // we always add a group no-matter is enabled or disabled.
                        return true;
                    }
                    if (firewalPolicy != null)
                    {
                        // if service is allowed in PRIVATE or DOMAIN or PUBLIC, no need to add our rule.
                        bool allowed = ((firewalPolicy.CurrentProfileTypes & (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE) == (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE) && firewalPolicy[NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE];
                        if (!allowed)
                        {
                            allowed = (firewalPolicy != null && (firewalPolicy.CurrentProfileTypes & (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN) == (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN) && firewalPolicy[NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN];

                        }
                        if (!allowed)
                        {
                            allowed = (firewalPolicy != null && (firewalPolicy.CurrentProfileTypes & (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC) == (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC) && firewalPolicy[NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC];
                        }

                        if (!allowed)
                        {
                            return true;
                        }
                    }
                }

                NetFwTypeLib.INetFwMgr fwMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                bool bRes = false;
                // The legacy scan needs an enabled entry that matches name, port, protocol and
                // all-scope exactly. Any difference, such as another name for the same port, does
                // not count.
                foreach (NetFwTypeLib.INetFwOpenPort openPort in fwMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts)
                {
                    if (null != openPort && openPort.Enabled && openPort.Name == name && openPort.Port == port && (int)openPort.Protocol == (int)protocol && (int)openPort.Scope == (int)NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL)
                    {
                        bRes = true;
                        break;
                    }
                }
                return bRes;
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);

            }
            // Any COM failure is reported as allowed, so AddPort then adds nothing.
            return true;
        }

        /// <summary>
        /// Returns true only on Vista and newer, and only when all of these hold: the current
        /// profile type is exactly PUBLIC, the policy's PUBLIC value is true and the fixed rule
        /// group is not enabled. On top of that, the rule set must be null or empty, or an enabled
        /// inbound block rule must cover this executable, port and protocol for PUBLIC, or no
        /// matching allow rule may exist. Every other case, including older Windows and any
        /// exception, returns false.
        /// </summary>
        public static bool IsBlockedByFW(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    NetFwTypeLib.INetFwPolicy2 firewalPolicy = (NetFwTypeLib.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    if (firewalPolicy == null || firewalPolicy.CurrentProfileTypes != (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC || !firewalPolicy[NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC])
                    { // to make it simple, we only focus on PUBLIC profile.
                        return false;
                    }
                    if (firewalPolicy.IsRuleGroupEnabled(firewalPolicy.CurrentProfileTypes, "Ellemex BackItUp Service"))
                    { // Windows File&Printer change group will by default allow LocalPort_445. when we change our inbound rule
                        // to Group and we fisrt TCP->Disable(a trick), Windows change group will create a serial of rules with the 
                        // RuleGroup "@ FirewallAPI.dll", @ FirewallAPI.dll 10000"
                        // So, we always Create our RuleGroup and then compare the 

                        // From User experience, it is not a must for the remote user to have remote control rights, This should be 
                        //optional, it shouldn't deny all connections.
                        return false;
                    }

                    NetFwTypeLib.INetFwRules firewallRules = firewalPolicy.Rules;
                    if (firewallRules == null) return true;

                    if (firewallRules.Count == 0) return true;

                    // https://msdn.microsoft.com/en-us/library/windows/desktop/bb654826(v=vs.85).aspx
                    // The rules in the collection are not ordered. Applications that need to iterate the collection Rules
                    // are encouraged to check for a the Rule of interest by name ("EDGE", or  "FPS-ICMP4-ERQ-In" ...), edge traversal options, 
                    // network connection source/destination address, or the ApplicationName to differentiate rules.
                    // for example, 
                    //             ExplicitBypassingRulesExists  => false  Highest priority
                    //             ExplicitBlockingRulesExists   => true;
                    //             ImplicitGeneribypassing       => false
                    //             DefaultJudge                  => true;
                    // The logic is : if ( ExplicitBypassingRulesExists)  return false; return true;
                    //             
                    bool bHaveAllow = false;
                    // we are using mobile or n_servce, we default to use the nbbackupmobile rule, the remote portal version is by default use another safe port, so we don't pay more attention.
                    string currentExecutablePath = Process.GetCurrentProcess().MainModule.FileName;

                    // The enumerator is moved by hand. The first MoveNext places it on the first
                    // rule, and the loop goes on only while Current casts to a rule.
                    IEnumerator ruleEnum = firewallRules.GetEnumerator();
                    ruleEnum.MoveNext();
                    NetFwTypeLib.INetFwRule fwule = ruleEnum.Current as NetFwTypeLib.INetFwRule;
                    while (fwule != null)
                    {
                        // One explicit block returns at once, so blocks win over allows whatever
                        // order the rules come in; allows are only remembered.
                        if (IsExplictlyBlockedByFwRule(fwule, currentExecutablePath, port, protocol))
                        {
                            return true;
                        }
                        else if (IsAllowedByFwRule(fwule, currentExecutablePath, port, protocol))
                        {
                            bHaveAllow = true;
                        }
                        ruleEnum.MoveNext();
                        fwule = ruleEnum.Current as NetFwTypeLib.INetFwRule;
                    }

                    // Getting here with no allow seen counts as blocked; if an allow was seen,
                    // control falls through to return false.
                    if (bHaveAllow == false)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
            return false;
        }

        /// <summary>
        /// True only when both ports are non-null and enabled and match in name, protocol and port
        /// number. Scope is not compared here, unlike in the scan in IsServiceAllowedByFW.
        /// </summary>
        static private bool IsSameFWEnabledPort(NetFwTypeLib.INetFwOpenPort openPort1, NetFwTypeLib.INetFwOpenPort openPort2)
        {
            try
            {
                return (openPort1 != null) && (openPort2 != null)
                       && openPort1.Enabled && openPort2.Enabled
                       && openPort1.Name == openPort2.Name
                       && openPort1.Protocol == openPort2.Protocol
                       && openPort1.Port == openPort2.Port;
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
            return false;
        }

        /// <summary>
        /// Matches a rule that is enabled, not a block, inbound, has the requested protocol or 256
        /// (the firewall API's any-protocol value), and includes the PUBLIC profile. The
        /// application and local ports must then also cover this process and port.
        /// </summary>
        static private bool IsAllowedByFwRule(NetFwTypeLib.INetFwRule fwRule, string executablePath, int port,
            FirewallProtocol protocol)
        {
            if (fwRule == null)
            {
                return false;
            }

            try
            {
                if (!fwRule.Enabled ||
                     fwRule.Action == NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_BLOCK ||
                     fwRule.Direction != NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN ||
                     (fwRule.Protocol != (int)protocol && fwRule.Protocol != 256))
                {
                    return false;
                }

                // wo know mobile Client will use "Public" network connection, so it should also be include in the rule.
                if ((fwRule.Profiles & (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                    != (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                {
                    return false;
                }

                // Example: a rule with an empty application name and LocalPorts "8231,8122" allows
                // port 8122. Any exception while reading the COM rule gives false.
                return IsApplicationIncluded(fwRule.ApplicationName, executablePath)
                    && IsPortIncluded(fwRule.LocalPorts, port);
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Makes the same tests as IsAllowedByFwRule but requires the block action; IsBlockedByFW
        /// uses the two together to classify each rule.
        /// </summary>
        static private bool IsExplictlyBlockedByFwRule(NetFwTypeLib.INetFwRule fwRule, string executablePath, int port,
            FirewallProtocol protocol)
        {
            if (fwRule == null)
            {
                return false;
            }

            try
            {
                if (!fwRule.Enabled ||
                     fwRule.Action != NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_BLOCK ||
                     fwRule.Direction != NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN)
                {
                    return false;
                }

                // wo know mobile Client will use "Public" network connection, so it should also be include in the rule.
                if ((fwRule.Profiles & (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                    != (int)NetFwTypeLib.NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                {
                    return false;
                }

                if (fwRule.Protocol != (int)protocol && fwRule.Protocol != 256)
                {
                    return false;
                }

                return IsApplicationIncluded(fwRule.ApplicationName, executablePath)
                    && IsPortIncluded(fwRule.LocalPorts, port);
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// An empty application name or "*" covers every program; otherwise the rule's path must
        /// equal the running executable's path, ignoring case.
        /// </summary>
        static private bool IsApplicationIncluded(string ruleApplicationName, string currentApplicationName)
        {
            return string.IsNullOrEmpty(ruleApplicationName)
                || ruleApplicationName.Equals(WindowsFirewallHelper.strAnyApplication, StringComparison.OrdinalIgnoreCase)
                || ruleApplicationName.Equals(currentApplicationName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Example: for "8231,8122,19222" and port 8122, the whole-string compare fails, the split
        /// gives three entries and the second matches, so the result is true. An empty string or
        /// "*" matches every port.
        /// </summary>
        static private bool IsPortIncluded(string portsString, int nPort)
        {
            try
            {
                // "Any port" or "The port itself" 
                //If there are more than one port, they are split by a comma.
                if (string.IsNullOrEmpty(portsString) ||
                      portsString.Equals(strAnyPort, StringComparison.OrdinalIgnoreCase) ||
                      portsString.Equals(nPort.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // sample: 8231,8122,19222

                string[] ary = portsString.Split(new[]
                    {
                        ','
                    }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in ary)
                {
                    if (
                        item.Equals(nPort.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the legacy authorized-application list whatever the Windows version. It registers
        /// the executable in the current profile, then looks for the same object reference in the
        /// list and adds it once more if not found. Errors are only logged.
        /// </summary>
        public static void AddApp(string name, string executablePath)
        {
            try
            {
                NetFwTypeLib.INetFwMgr firewallMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                NetFwTypeLib.INetFwAuthorizedApplication authorizedApp = (NetFwTypeLib.INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
                authorizedApp.Name = name;
                authorizedApp.ProcessImageFileName = executablePath;
                authorizedApp.Enabled = true;
                firewallMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(authorizedApp);

                bool added = false;
                foreach (NetFwTypeLib.INetFwAuthorizedApplication app in firewallMgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
                {
                    if (authorizedApp == app)
                    {
                        added = true;
                        break;
                    }
                }
                if (!added)
                {
                    firewallMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(authorizedApp);
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        public static void DeletePort(int port, FirewallProtocol protocol)
        {
            try
            {
                // Removes only the port recorded in PortToAdd, and only while IsGlobalPortAdded is
                // true. Only the legacy open-port list is touched, not any Vista rule.
                if (IsGlobalPortAdded && port == PortToAdd)
                {

                    NetFwTypeLib.INetFwMgr firewallMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                    firewallMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port,
                        (NetFwTypeLib.NET_FW_IP_PROTOCOL_)protocol);
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }

        public static void DeleteApp(string executablePath)
        {
            try
            {
                NetFwTypeLib.INetFwMgr firewallMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                // Removes the executable from the legacy authorized-application list; failures are
                // only logged.
                firewallMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove(executablePath);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
        }
        /// <summary>
        /// The wildcard in rule strings that stands for any port or any application, compared
        /// against above.
        /// </summary>
        private static string strAnyPort = "*";

        private static string strAnyApplication = "*";

    }
}
