using System;
using System.Drawing;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Information to a node that is used to inform about 
    /// adding, changing and removing nodes
    /// </summary>
    public interface INodeInfo
    {
        /// <summary>
        /// The name of a node
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The uri of a node
        /// </summary>
        Uri Uri { get; }

        /// <summary>
        /// The special place of a node
        /// </summary>
        SpecialPlace SpecialPlace { get; }

        /// <summary>
        /// The attributes of a node
        /// </summary>
        NodeAttributes Attrib { get; }

        /// <summary>
        /// The small icon of a node
        /// </summary>
        Icon Icon { get; }
    }
}
