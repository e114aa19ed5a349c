/*
 * Describes the XML configuration read through XmlSerializer. A configuration root holds one
 * webdav element. Under it, provider elements repeat directly without a wrapper, and each has a
 * type attribute and repeated entry children that hold a host and a remote directory.
 */
using BIUCore.Models;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BackItUp.Infrastructure.Models
{
    [XmlRootAttribute("configuration")]
    public class ConfigurationInfo
    {
        [XmlElement("webdav")]
        public WebDavNode Webdav { get; set; } = new WebDavNode();
    }

    public class WebDavNode
    {
        [XmlElement("provider")]
        public List<OnlineProvider> Providers = new List<OnlineProvider>();
    }

    public class OnlineProvider
    {
        [XmlAttribute("type")]
        public string Type { get; set; }

        /// <summary>
        /// Parses Type ignoring case, computed on every read. It has no setter, so XmlSerializer
        /// does not write it.
        /// </summary>
        public OnlineTarget OnlineTarget
        {
            get
            {
                OnlineTarget result = OnlineTarget.Dropbox;
                Enum.TryParse(Type, true, out result);
                return result;
            }
        }

        /// <summary>
        /// XmlElement on a list field puts the entry elements directly inside provider, with no
        /// wrapper element around them.
        /// </summary>
        [XmlElement("entry")]
        public List<OnlineProviderEntry> Entries = new List<OnlineProviderEntry>();
    }
    public class OnlineProviderEntry
    {
        [XmlElement("host")]
        public string Host { get; set; }

        [XmlElement("remote-directory")]
        public string RemoteDirectory { get; set; }
    }
}
