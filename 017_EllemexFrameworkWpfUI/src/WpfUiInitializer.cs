/*
 * Extends the base initializer in three ways: it adds this assembly's global resource dictionary,
 * runs the start and exit hooks after the base steps, and names UxLibraryInitializer as a lazily
 * created parent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary;

namespace Ellemex.Framework.Wpf.UI
{
	public class WpfUiInitializer : EllemexWpfInitializerBase
	{
        protected override void OnMergeGlobalDictionaries()
        {
            base.OnMergeGlobalDictionaries();
            // Merged dictionaries are searched from last to first, so inserting at index 0 gives
            // this dictionary the lowest priority for duplicate keys.
            Application.Current.Resources.MergedDictionaries.Insert(0, WpfUIGlobalDictionaryHook.Dictionary);
        }

        protected override void OnStartupImpl()
        {
            base.OnStartupImpl();
            // The hook is built only for what its constructor does, and the instance is not kept.
            new AppStartHook();
        }

        protected override void OnExitImpl()
        {
            base.OnExitImpl();
            new AppExitHook();
        }

        protected override IEnumerable<Lazy<IEllemexWpfInitializer>> Parents
        {
            get
            {
                // Lazy defers constructing the parent initializer until its Value is read.
                return new Lazy<IEllemexWpfInitializer>[] 
                {
                    new Lazy<IEllemexWpfInitializer>(() => new UxLibraryInitializer())
                };
            }
        }
    }
}
