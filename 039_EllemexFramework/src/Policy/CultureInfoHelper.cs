using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;

using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Policy
{
	/// <summary>
	///  A helper class to parse and manage various language table containments
	/// </summary>
	internal class CultureInfoHelper
	{
		// Internal (and refernce) structures

		private static readonly Dictionary<int, string> LCID2LangCode = new Dictionary<int, string>();
		/// <summary>
		/// Keys are stored upper-case and the comparer is the default ordinal one, so every lookup
		/// must upper-case its input first, as the callers here do.
		/// </summary>
		private static readonly Dictionary<string, int> LangCode2LCID = new Dictionary<string, int>();		// Allow for case-insensitive input

		// Fallbacks describe the implicit culture by a given LCID or NULL
		// NULL (or nonexistent) means drop down to the default static culture (en-US)

		private static readonly Dictionary<int, int> Fallbacks = new Dictionary<int, int>();

		// List of languages with priority applied

		private static readonly List<int> SupportedLanguagesWithPrio = new List<int>();

		// Shortcut to en-US (English US)

		private static readonly CultureInfo defaultCulture = new CultureInfo("en-US");

		// Create mappings to/from 3-letter codes and LCIDs

		// Create a fallback chain: language weight priority. Used to find a language in a dictionary that is closest to the given language
		// After the language is constructed, it is added to the list of all supported language for subsequent searches

		private static void ProcessCode(int lcid, int fallback, string tla)
		{
			// Construct the mapping to/from the 3-letter code
			// Normalize the string to upprcase
			string temp = tla.ToUpperInvariant();
			// Add throws on a duplicate code or LCID. This runs inside the static constructor, so
			// one duplicate makes the whole type unusable.
			LangCode2LCID.Add(temp, lcid);
			LCID2LangCode.Add(lcid, temp);

			// The fallback target must itself be registered, or the Stage 2 walk logs a broken
			// table and drops to en-US.
			Fallbacks.Add(lcid, fallback);

			// Add this language and description to the reference list
			SupportedLanguagesWithPrio.Add(lcid);
		}

		/// <summary>
		/// Runs once, before the first use of any member, so the tables are always filled before
		/// lookups.
		/// </summary>
		static CultureInfoHelper()
		{
			ProcessLanguageCodes();
		}

		// Based on the topic "About neutral and specific cultures" http://msdn.microsoft.com/en-us/library/fkcwam0s(VS.80).aspx
		// and LOCALE_SUPPLEMENTAL_INSTANCE(disp) http://msdn.microsoft.com/en-us/library/dd318687(v=vs.85).aspx
		private static void ProcessLanguageCodes()
		{
			// name fallback /*en*/
			ProcessCode(1033, 1033, "ENU");
			// Registration order is the Stage 1 priority: an unlisted English culture such as
			// en-NZ (5129) resolves to 1033 because 1033 is the first "en" entry.
			ProcessCode(2057, 1033, "ENG");
			ProcessCode(4105, 1033, "ENC");
			ProcessCode(3081, 1033, "ENA");
			// name fallback /*uk*/
			ProcessCode(1058, 1033, "UKR");
			// name fallback /*ja*/
			ProcessCode(1041, 1033, "JPN");
			// name fallback /*ru*/
			ProcessCode(1049, 1033, "RUS");
			// name fallback /*de*/
			ProcessCode(1031, 1033, "DEU");
			// name fallback /*fr*/
			ProcessCode(1036, 1033, "FRA");
			// The chain is 3084 -> 1036 -> 1033. 1033 points to itself, so walks end there.
			ProcessCode(3084, 1036, "FRC");
			// name fallback /*it*/
			ProcessCode(1040, 1033, "ITA");
			// name fallback /*pt*/
			ProcessCode(1046, 1033, "PTB");
			ProcessCode(2070, 1046, "PTG");
			// name fallback /*da*/
			ProcessCode(1030, 1033, "DAN");
			// name fallback /*nl*/
			ProcessCode(1043, 1033, "NLD");
			// name fallback /*zh-Hant*/
			ProcessCode(1028, 1033, "CHT");
			// name fallback /*zh-Hans*/
			ProcessCode(2052, 1028, "CHS");
			// All of 2052, 3076, 4100 and 5124 step to 1028, then to 1033.
			ProcessCode(3076, 1028, "ZHH");
			ProcessCode(4100, 1028, "ZHI");
			ProcessCode(5124, 1028, "ZHM");
			// name fallback /*fi*/
			ProcessCode(1035, 1033, "FIN");
			// name fallback /*hu*/
			ProcessCode(1038, 1033, "HUN");
			// name fallback /*pl*/
			ProcessCode(1045, 1033, "PLK");
			// name fallback /*sv*/
			ProcessCode(1053, 1033, "SVE");
			// name fallback /*nb*/
			ProcessCode(1044, 1033, "NOR");
			// name fallback /*cs*/
			ProcessCode(1029, 1033, "CSY");
			// name fallback /*ko*/
			ProcessCode(1042, 1033, "KOR");
			// name fallback /*sk*/
			ProcessCode(1051, 1033, "SKY");
			// name fallback /*sl*/
			ProcessCode(1060, 1033, "SLV");
			// name fallback /*el*/
			ProcessCode(1032, 1033, "ELL");
			// name fallback /*tr*/
			ProcessCode(1055, 1033, "TRK");
			// name fallback /*th*/
			ProcessCode(1054, 1033, "THA");
			// name fallback /*es*/
			ProcessCode(3082, 1033, "ESN");
			// Every Spanish variant, and CAT below, steps to 3082, then to 1033.
			ProcessCode(1034, 3082, "ESP");
			ProcessCode(11274, 3082, "ESS");
			ProcessCode(16394, 3082, "ESB");
			ProcessCode(13322, 3082, "ESL");
			ProcessCode(9226, 3082, "ESO");
			ProcessCode(5130, 3082, "ESC");
			ProcessCode(7178, 3082, "ESD");
			ProcessCode(12298, 3082, "ESF");
			ProcessCode(17418, 3082, "ESE");
			ProcessCode(4106, 3082, "ESG");
			ProcessCode(18442, 3082, "ESH");
			ProcessCode(2058, 3082, "ESM");
			ProcessCode(19466, 3082, "ESI");
			ProcessCode(6154, 3082, "ESA");
			ProcessCode(15370, 3082, "ESZ");
			ProcessCode(10250, 3082, "ESR");
			ProcessCode(20490, 3082, "ESU");
			ProcessCode(14346, 3082, "ESY");
			ProcessCode(8202, 3082, "ESV");
			ProcessCode(1027, 3082, "CAT");
			// name fallback /*hr*/
			ProcessCode(1050, 1033, "HRV");
			// name fallback /*ar*/
			ProcessCode(1025, 1033, "ARA");
			// Arabic variants step to 1025, then to 1033.
			ProcessCode(5121, 1025, "ARG");
			ProcessCode(15361, 1025, "ARH");
			ProcessCode(3073, 1025, "ARE");
			ProcessCode(2049, 1025, "ARI");
			ProcessCode(11265, 1025, "ARJ");
			ProcessCode(13313, 1025, "ARK");
			ProcessCode(12289, 1025, "ARB");
			ProcessCode(4097, 1025, "ARL");
			ProcessCode(6145, 1025, "ARM");
			ProcessCode(8193, 1025, "ARO");
			ProcessCode(16385, 1025, "ARQ");
			ProcessCode(10241, 1025, "ARS");
			ProcessCode(7169, 1025, "ART");
			ProcessCode(14337, 1025, "ARU");
			ProcessCode(9217, 1025, "ARY");
			// name fallback /*he*/
			ProcessCode(1037, 1033, "HEB");
			// name fallback /*id*/
			ProcessCode(1057, 1033, "IND");
			// name fallback /*ms*/
			ProcessCode(1086, 1033, "MSL");
		}

		private readonly IEnumerable<CultureInfo> InstalledLanguages;
		private readonly Predicate<CultureInfo> CheckAllowedLanguage;

		public CultureInfoHelper(IEnumerable<string> installedLanguages, Predicate<CultureInfo> checkAllowedLanguage)
		{
			// Language list
			InstalledLanguages = from name in installedLanguages select CreateFromQualifiedName(name) into ci where ci != null select ci;

			// Throws when none of the names parses, not only when the list is empty.
			if (!InstalledLanguages.Any())
				throw new FrameworkException("No languages installed for the application");

			if (checkAllowedLanguage != null)
				CheckAllowedLanguage = checkAllowedLanguage;
			else
				CheckAllowedLanguage = c => true;
		}

		/// <summary>
		/// Returns null for names CultureInfo rejects, including null, because
		/// CultureNotFoundException and ArgumentNullException both derive from ArgumentException.
		/// </summary>
		public static CultureInfo CreateFromQualifiedName(string name)
		{
			try
			{
				return new CultureInfo(name);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		public static CultureInfo CreateFrom3LetterWindowsName(string name)
		{
			// the dictionary is always initialised!
			// Normalize the input to uppercase for better search
			string temp = name.ToUpperInvariant();
			return LangCode2LCID.ContainsKey(temp) ? new CultureInfo(LangCode2LCID[temp]) : null;
		}

		public bool IsLanguageSupported(string name)
		{
			// Normalize the input to uppercase for better search
			string temp = name.ToUpperInvariant();
			// Takes a three-letter code such as "FRA", not a culture name.
			return LangCode2LCID.ContainsKey(temp);
		}

		public bool IsLanguageSupported(CultureInfo ci)
		{
			return IsLanguageSupported(ci.LCID);
		}

		public bool IsLanguageSupported(int lcid)
		{
			// Supported means listed in the table under this exact LCID.
			return Fallbacks.ContainsKey(lcid);
		}

		public bool IsLanguageInstalled(string name)
		{
			return IsLanguageInstalled(CreateFrom3LetterWindowsName(name));
		}

		public bool IsLanguageInstalled(CultureInfo ci)
		{
			// Matches by CultureInfo equality, not by instance.
			return InstalledLanguages.Contains(ci);
		}

		public bool IsLanguageInstalled(int lcid)
		{
			return IsLanguageInstalled(new CultureInfo(lcid));
		}

		public bool IsLanguageAllowed(string name)
		{
			// Normalize the input to uppercase for better search
			string temp = name.ToUpperInvariant();
			// The && guarantees the indexer is only reached for an existing key.
			return IsLanguageSupported(temp) && IsLanguageAllowed(LangCode2LCID[temp]);
		}

		public bool IsLanguageAllowed(CultureInfo ci)
		{
			return CheckAllowedLanguage(ci);
		}

		public bool IsLanguageAllowed(int lcid)
		{
			return IsLanguageAllowed(new CultureInfo(lcid));
		}

		public static string GetNameFromLCID(int lcid)
		{
			return LCID2LangCode.ContainsKey(lcid) ? LCID2LangCode[lcid] : null;
		}

		private bool IsLanguageGood(CultureInfo ci)
		{
			// Cheapest first: a dictionary lookup, then re-enumerating the installed list, then
			// the caller's predicate.
			return IsLanguageSupported(ci) && IsLanguageInstalled(ci) && IsLanguageAllowed(ci);
		}

		// Very simple: returns the same if available, something close if not available
		public CultureInfo FindAvailableCulture(CultureInfo ci)
		{
			// A null request yields the default culture, which can itself be null.
			if (ci == null)
				return GetDefaultCulture();

			return IsLanguageGood(ci) ? ci : GetAlternateCulture(ci);
		}

		/// <summary>
		/// Never returns a culture with ci's LCID. Returns null when nothing else qualifies and ci
		/// is en-US.
		/// </summary>
		public CultureInfo GetAlternateCulture(CultureInfo ci)
		{
			if (ci == null)
				return null;

			CultureInfo tempCi = ci;

			// Stage 1: For languages not described in structured tables,
			// find the 1st available culture in the list of supported cultures which:
			//
			// matches the two-letters culture identifier of the given culture
			// is supported inside the application
			if (!Fallbacks.ContainsKey(tempCi.LCID))
			{
				string orgTwoLetter = tempCi.TwoLetterISOLanguageName;
				foreach (int lid in SupportedLanguagesWithPrio)
				{
					CultureInfo tmp = null;
					try
					{
						tmp = new CultureInfo(lid);
						if (tmp.TwoLetterISOLanguageName != orgTwoLetter)
						{
							continue;
						}

						if (!IsLanguageSupported(tmp))
						{
							continue;
						}

						tempCi = tmp;
						break;
					}
                    catch 
					{
						// Should not be here anyway.
					}
				}
			}

			// If the Stage 1 match is not good, Stage 2 walks on from that match rather than from
			// ci.
			if (tempCi.LCID != ci.LCID && IsLanguageGood(tempCi))
				return tempCi;

			// Stage 2: Acceptable substitution not found; fall back from this language to use one of described pseudo-cultures. If no describable
			// allowed pseudo-culture, try the default application culture.
			int currentLcid = tempCi.LCID;

			// Wrong tables protection; just in case, have a simple retry count per supported cultures
			for (int counter = Fallbacks.Keys.Count; counter > 0; counter--)
			{
				// An unlisted culture with no same-language entry lands here at once and goes
				// straight to en-US.
				if (!Fallbacks.ContainsKey(currentLcid))
				{
					// No next link - fails
					Logger.ErrorFormat("Fallback table broken, lcid {0} without successor", currentLcid);
					break;
				}
				currentLcid = Fallbacks[currentLcid];

                try
                {
                    tempCi = new CultureInfo(currentLcid);
                }
                catch
                {
                    Logger.ErrorFormat("Cannot construct language, lcid {0}", currentLcid);
                    tempCi = null;
                }

				if (tempCi != null && tempCi.LCID != ci.LCID && IsLanguageGood(tempCi))
					return tempCi;
			}
			// No luck? fall to default application language
			return defaultCulture.LCID != ci.LCID ? defaultCulture : null;
		}

		public CultureInfo FindAvailableCulture(string name)
		{
			// A three-letter code is tried first. Otherwise the name is treated as a culture name
			// such as "fr-CA".
			CultureInfo requested = CreateFrom3LetterWindowsName(name);
			if (requested != null)
				return FindAvailableCulture(requested);

			// Even more worse case - fall to two-letter code, then allow FindAvailableCulture to do the rest
			try
			{
				return FindAvailableCulture(new CultureInfo(name));
			}
			catch (ArgumentException)
			{
				return GetDefaultCulture();
			}
		}

		// Allow to return nulls
		public CultureInfo GetDefaultCulture()
		{
			// Null when en-US is not supported, installed and allowed.
			return IsLanguageGood(defaultCulture) ? defaultCulture : null;
		}
	}
}
