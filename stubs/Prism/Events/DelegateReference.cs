// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Holds a delegate strongly, or only weakly through its target so that a subscriber that is
    /// otherwise unreferenced can be collected.
    /// </summary>
    internal class DelegateReference
    {
        private readonly Delegate strongDelegate;
        private readonly WeakReference weakTarget;
        private readonly MethodInfo method;
        private readonly Type delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
                throw new ArgumentNullException("delegate");
            if (keepReferenceAlive || @delegate.Target == null)
            {
                strongDelegate = @delegate;
            }
            else
            {
                weakTarget = new WeakReference(@delegate.Target);
                method = @delegate.Method;
                delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (strongDelegate != null)
                    return strongDelegate;
                object target = weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(delegateType, target, method);
            }
        }

        public bool Is(Delegate other)
        {
            if (other == null)
                return false;
            if (strongDelegate != null)
                return strongDelegate.Equals(other);
            return other.Method == method && ReferenceEquals(other.Target, weakTarget.Target);
        }
    }
}
