/*
 * Declares two plain data holders: a device tree node linked to its parent and its list of
 * children, and a record of a Thunderbolt controller's identity, chain position and link speed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Management;
using System.Windows;
using System.Xml.Serialization;
using BackItUp.NLogger;

namespace DeviceManage
{
    using APIWrapper;
    using HidLibrary;

    public class DeviceTreeNode
    {
        public uint devInstId;
        public string deviceId;
        /// <summary>
        /// Stays null until assigned, and nothing here keeps the parent and childrens links
        /// consistent with each other.
        /// </summary>
        public List<DeviceTreeNode> childrens;
        public DeviceTreeNode parent;
    }
    public class ThunderboltController
    {
        public string controllerId;
        public UInt16 vendorId;
        public string vendorName;
        public string modelName;
        public UInt16 modelId;// model id
        public string uuid;
        public UInt32 positionInChain;
        public UInt32 linkSpeed;
    }
}
