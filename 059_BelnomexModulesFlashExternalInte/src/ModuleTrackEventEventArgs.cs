/*
 * Carries one tracked event: its module name, action, optional label and two optional numbers. All
 * of them are fixed when the internal Create builds the instance and are read-only afterwards.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleTrackEventEventArgs : EventArgs
	{
		private readonly string _moduleName;
		private readonly string _action;
		private readonly string _optionalLabel;
		/// <summary>
		/// Nullable, so an absent value stays null instead of reading as 0; the same holds for
		/// _priority.
		/// </summary>
		private readonly double? _optionalValue;
		private readonly double? _priority;

		internal static ModuleTrackEventEventArgs Create(string moduleName, string action, string optionalLabel, double? optionalValue, double? priority)
		{
			return new ModuleTrackEventEventArgs(moduleName, action, optionalLabel, optionalValue, priority);
		}

		public string ModuleName { get { return _moduleName; } }
		public string Action { get { return _action; } }
		public string OptionalLabel { get { return _optionalLabel; } }
		public double? OptionalValue { get { return _optionalValue; } }
		public double? Priority { get { return _priority; } }

		private ModuleTrackEventEventArgs(string moduleName, string action, string optionalLabel, double? optionalValue, double? priority)
		{
			_moduleName = moduleName;
			_action = action;
			_optionalLabel = optionalLabel;
			_optionalValue = optionalValue;
			_priority = priority;
		}
	}
}
