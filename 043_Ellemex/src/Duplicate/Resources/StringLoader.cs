/*
 * Resolves localized text from the running WPF application's resources and fills in bracketed
 * placeholder tokens with the values held in static properties. StringLoader.LoadString looks up a
 * key, substitutes the tokens and falls back to returning the key itself. StringExtension lets
 * XAML markup call LoadString. The placeholder values are shared static state, so changing a
 * property affects every later lookup.
 */
namespace Ellemex.Duplicate.Resources
{
	#region Using Directives

	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Markup;

	#endregion Using Directives

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
		"CA1052:StaticHolderTypesShouldBeSealed"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
		"CA1053:StaticHolderTypesShouldNotHaveConstructors")]
	public static class StringLoader
	{
		#region Fields

		/// <summary>
		/// Runs before the first use of any member, so every placeholder has a value before
		/// LoadString first runs; the setters can replace these values afterwards.
		/// </summary>
		static StringLoader()
		{
			ApplicationName = "Ellemex DuplicateManager";
			GenerationName = "2028";
			ApplicationNameShort = "DuplicateManager";
			EllemexMeidaHomeName = "Ellemex MediaHome";
			WindowsExplorer = "Windows Explorer";
			OneDrive = "OneDrive";
			EllemexStart = "Ellemex Start";
			EllemexCompany = "Ellemex";
		}

		#endregion Fields

		#region Properties

		public static string ApplicationName
		{
			get;
			set;
		}

		public static string GenerationName
		{
			get;
			set;
		}

		public static string ApplicationNameShort
		{
			get;
			set;
		}

		public static string EllemexMeidaHomeName
		{
			get;
			set;
		}

		public static string WindowsExplorer
		{
			get;
			set;
		}

		public static string OneDrive
		{
			get;
			set;
		}

		public static string EllemexStart
		{
			get;
			set;
		}

        public static string EllemexCompany
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        public static string LoadString(string key)
		{
			Application currentApp = Application.Current;

			if (currentApp != null)
			{
				// The lookup yields null both when the key is missing and when the resource exists
				// but is not a string.
				string locString = currentApp.TryFindResource(key) as string;

				if (locString != null)
				{
					// Each token carries its own closing bracket, so "[APPLICATION_NAME]" cannot
					// match inside "[APPLICATION_NAME_SHORT]"; for example "About
					// [APPLICATION_NAME]" becomes "About " followed by the current
					// ApplicationName.
					locString = locString.Replace("[APPLICATION_NAME]", ApplicationName);
					locString = locString.Replace("[GENERATION_NAME]", GenerationName);
					locString = locString.Replace("[APPLICATION_NAME_SHORT]", ApplicationNameShort);
					locString = locString.Replace("[ELLEMEX_MEDIAHOME_NAME]", EllemexMeidaHomeName);
					locString = locString.Replace("[WINDOWS_EXPLORER_NAME]", WindowsExplorer);
					locString = locString.Replace("[ONE_DRIVE]", OneDrive);
					locString = locString.Replace("[ELLEMEX_START]", EllemexStart);
					locString = locString.Replace("[ELLEMEX]", EllemexCompany);
					return locString;
				}
				// Only outside design mode does a failed lookup trigger the debug assertion.
				if (!Application.Current.IsInDesignMode()) // Resources not available @DesignTime
					Debug.Assert(false);

            }
			// With no application or no matching string resource, the raw key is shown as the
			// text.
			return key;
		}

		/// <summary>
		/// Returns true if the executing assembly was not loaded from the folder of the application's assembly.
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static bool IsInDesignMode(this Application self)
		{
			if (self == null)
			{
				return false;
			}
			string bliblubb = System.IO.Path.GetDirectoryName(self.GetType().Assembly.Location);
			// The comparison is a case-insensitive prefix check, so a subfolder of the
			// application's folder still counts as not being in design mode.
			bool result = (!System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).StartsWith(bliblubb, System.StringComparison.OrdinalIgnoreCase));
			return result;
		}
		#endregion Methods
	}


	#region Markup extension - access LocalizedStrings

	public class StringExtension : MarkupExtension
	{
		// Default constructor is required for XAML implementations. 
		public StringExtension() : base() { }

		// Shortcut that accepts the resource key as a string. 
		public StringExtension(object resourceKey)
		{
			this.ResourceKey = resourceKey;
		}

		[ConstructorArgument("resourceKey")]
		public object ResourceKey { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// A key that is not a string yields an empty string, and a missing string key yields
			// the key itself through LoadString.
			string str = this.ResourceKey as string;
			if (str != null)
			{
				return StringLoader.LoadString(str);
			}
			else
			{
				return String.Empty;
			}
		}
	}
	#endregion
}
