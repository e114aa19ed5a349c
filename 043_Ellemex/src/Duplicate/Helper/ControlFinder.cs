using System;
using System.Collections.Generic;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Controls that register themselves under a name so that other views can reach them. Held
    /// weakly: an unloaded control is not kept alive.
    /// </summary>
    public class ControlFinder
    {
        private static readonly ControlFinder instance = new ControlFinder();
        private readonly Dictionary<string, WeakReference> controls = new Dictionary<string, WeakReference>();

        public static ControlFinder Instance
        {
            get { return instance; }
        }

        public void Register(string name, object control)
        {
            controls[name] = new WeakReference(control);
        }

        /// <summary>
        /// The control last registered under the name, or null.
        /// </summary>
        public object GetControl(string name)
        {
            WeakReference reference;
            return controls.TryGetValue(name, out reference) ? reference.Target : null;
        }
    }
}
