/*
 * Gives initializers a base that implements the interface explicitly and forwards each call to a
 * protected virtual hook, so subclasses override only the steps they need. By default there are no
 * parents and every hook does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Wpf
{
    public abstract class EllemexWpfInitializerBase : IEllemexWpfInitializer
    {
        protected virtual IEnumerable<Lazy<IEllemexWpfInitializer>> Parents
        {
            get { return Enumerable.Empty<Lazy<IEllemexWpfInitializer>>(); }
        }

        protected virtual void OnMergeGlobalDictionaries()
        {
        }

        protected virtual void OnStartupImpl()
        {
        }

        protected virtual void OnExitImpl()
        {
        }

        IEnumerable<Lazy<IEllemexWpfInitializer>> IEllemexWpfInitializer.Parents
        {
            get { return Parents; }
        }

        void IEllemexWpfInitializer.MergeGlobalDictionaries()
        {
            OnMergeGlobalDictionaries();
        }

        void IEllemexWpfInitializer.Startup()
        {
            OnStartupImpl();
        }

        void IEllemexWpfInitializer.Exit()
        {
            OnExitImpl();
        }
    }
}
