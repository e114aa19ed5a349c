using System;
using System.Collections.Generic;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// A step of the application's start-up chain; its parents run before it.
    /// </summary>
    public interface IEllemexWpfInitializer
    {
        IEnumerable<Lazy<IEllemexWpfInitializer>> Parents { get; }

        void MergeGlobalDictionaries();

        void Startup();

        void Exit();
    }
}
