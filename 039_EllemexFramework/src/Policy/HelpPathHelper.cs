/*
 * Resolves language-specific help files. The constructor turns a display string into a file name
 * base by dropping characters that are not valid in file names, along with spaces. GetHelpFilePath
 * then builds folder/base_culture+extension and returns it only if that file exists. It returns
 * null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Policy
{
	/// <summary>
	///  A helper class built to take care of various language -> help file mappings
	/// </summary>
	internal class HelpPathHelper
	{
		private readonly string helpNameBase;

		public HelpPathHelper(string nameBase)
		{
			Logger.DebugFormat("Constructing help name base from {0}", nameBase);

			// some characters are invalid. Strip them all off
			var sb = new StringBuilder();
			// Also adds characters 0 through 30 and the space before the array is built.
			var invalidChars = new List<char> { '"', '*', ':', '<', '>', '?', '\\', '/', '|' };

			for (int i = 0; i < 31; i++)
				invalidChars.Add((char)i);
			invalidChars.Add(' ');
			char[] splitChars = invalidChars.ToArray();

			int currentPos = 0, index;
			// Each pass copies the run before the next stripped character, so "My App: Help"
			// becomes "MyAppHelp". A trailing stripped character leaves an empty tail.
			for (; currentPos < nameBase.Length && (index = nameBase.IndexOfAny(splitChars, currentPos)) != -1; currentPos = index + 1)
			{
				sb.Append(nameBase, currentPos, index - currentPos);
			}

			// process the tail
			sb.Append(nameBase, currentPos, nameBase.Length - currentPos);

			// done
			helpNameBase = sb.ToString();
			Logger.DebugFormat("Constructed help name base: {0}", helpNameBase);
		}

		public String GetHelpFilePath(String helpFolder, CultureInfo ci, String extension)
		{
			if (string.IsNullOrEmpty(helpFolder))
			    return null;

			string lang = "";

			// With base "Help", culture de-DE and extension ".chm", this gives "Help_de-DE.chm". A
			// null culture leaves out the suffix.
			if (ci != null)
				lang = "_" + ci.Name;

			try
			{
				string fullPath = Path.Combine(helpFolder, helpNameBase + lang + extension);
				Logger.DebugFormat("Constructed language-specific filename `{0}'", fullPath);

				if (CheckHelpPath(fullPath))
					return fullPath;
			}
			catch (ArgumentException x)
			{
				Logger.Error("Invalid characters in path", x);
			}
			return null;
		}

		private bool CheckHelpPath(String path)
		{
			bool result = File.Exists(path);
			Logger.Debug(result ? "Checked OK" : "Check failed");
			return result;
		}
	}
}
