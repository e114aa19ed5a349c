/*
 * Keeps the skinning library in step with the Windows high-contrast and color preferences. The
 * constructor pushes the current state once and then subscribes to UserPreferenceChanged. The
 * handler forwards high contrast only when it really changed and forwards colors on any
 * Color-category event. Dispose removes the subscription.
 */
using System;
using Ellemex.Framework.UXLibrary.Skins;
using Microsoft.Win32;

namespace Ellemex.Framework.Wpf.UI
{
	/// <summary>
	/// Helper class for explicitly handling user preference changes that need UXLibary support.
	/// </summary>
	class SystemPrefsChange : IDisposable
	{
		private bool currentHighContrastSetting;

		private static bool GetSystemHCSetting()
		{
			return System.Windows.SystemParameters.HighContrast;
		}

		public SystemPrefsChange()
		{
			currentHighContrastSetting = GetSystemHCSetting();
			InformUXLibraryHC(currentHighContrastSetting);
			InformUXLibraryColor();
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}

		private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			bool newHCSetting = GetSystemHCSetting();
			bool changed = false;
			// The lock makes the compare and the store one step, so two overlapping events cannot
			// both report the same transition.
			lock (this)
			{
				changed = (currentHighContrastSetting != newHCSetting);
				currentHighContrastSetting = newHCSetting;
			}
			if (changed)
				InformUXLibraryHC(newHCSetting); // Needs to be done outside lock to avoid potential deadlock
			if (e.Category == UserPreferenceCategory.Color)
				InformUXLibraryColor();
		}

		private void InformUXLibraryHC(bool highContrastEnabled)
		{
			Skinning.HighContrastChanged(highContrastEnabled);
		}

		private void InformUXLibraryColor()
		{
			Skinning.SystemColorsChanged();
		}

		public void Dispose()
		{
			// A freshly built delegate still unsubscribes the handler, because delegate equality
			// compares the target and the method.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}
	}
}
