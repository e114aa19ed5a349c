/*
 * InfoFieldEventArgs carries an action fixed at construction plus a settable Parameter. TipMessage
 * is an immutable tip holding a type, content and lifetime in seconds.
 */
using SelleVan.Common;
using System;

namespace SelleVan.Editing
{
    public class InfoFieldEventArgs : EventArgs
    {
        InfoFieldAction _type;

        public InfoFieldAction Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        /// <summary>
        ///  parameter for show/hide
        /// </summary>
        public Object Parameter { get; set; }

        /// <summary>
        /// Parameter stays null with this constructor until set.
        /// </summary>
        public InfoFieldEventArgs(InfoFieldAction type)
        {
            _type = type;
        }

        public InfoFieldEventArgs(InfoFieldAction type, Object parameter)
        {
            _type = type;
            Parameter = parameter;
        }
    }

    public sealed class TipMessage
    {
        /// <summary>
        /// Chains with a lifetime of -1 when none is given.
        /// </summary>
        public TipMessage(InfoFieldType type, Object content) : this(type, content, -1)        {        }

        public TipMessage(InfoFieldType isVisible, Object content, long lifeTimeInSeconds)
        {
            Type = isVisible;
            Content = content;
            LiftTimeInSeconds = lifeTimeInSeconds;
        }

        public InfoFieldType Type { get; private set; }

        public Object Content { get; private set; }

        public long LiftTimeInSeconds { get; private set; }
    }
}
