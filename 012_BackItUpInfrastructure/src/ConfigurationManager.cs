using BackItUp.Infrastructure.Models;
using BackItUp.NLogger;
using BIUCore.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Utilities.Common;

namespace BackItUp.Infrastructure
{
	/// <summary>
	/// configuration manager
	/// </summary>
	public class ConfigurationManager
	{
		/// <summary>
		/// Looked up next to the running assembly, not in the user's profile.
		/// </summary>
		private const string CONFIG_FILE_NAME = "DefaultConfig.xml";

		/// <summary>
		/// Gets the configuration.
		/// </summary>
		/// <value>
		/// The configuration.
		/// </value>
		public ConfigurationInfo Configuration
		{
			get; private set;
		}

		#region static member
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static ConfigurationManager Instance
		{
			get
			{
				return Nested.instance;
			}
		}
		#endregion

		/// <summary>
		/// Private so the only instance is the one created by Nested.
		/// </summary>
		private ConfigurationManager()
		{

		}

		/// <summary>
		/// Inits this instance.
		/// </summary>
		/// <returns></returns>
		public bool Init()
		{
			// On any load failure Configuration is replaced with an empty ConfigurationInfo, so
			// callers never see it null after Init; the false result still reports the failure.
			var result = Load();
			if(!result)
			{
				Configuration = new ConfigurationInfo();
			}
			return result;
		}

		/// <summary>
		/// Uninits this instance.
		/// </summary>
		public void Uninit()
		{

		}

		private bool Load()
		{
			var result = true;
			try
			{
				// Uses the AlphaFS path and file calls rather than System.IO.
				var configPath = Alphaleonis.Win32.Filesystem.Path.Combine(FolderDefine.AssemblyDirectory, CONFIG_FILE_NAME);

				// A missing file is logged and reported as failure without throwing.
				if (!Alphaleonis.Win32.Filesystem.File.Exists(configPath))
				{
					LogHelper.UILogger.ErrorFormat("Configuration file not exist in {0}", configPath);
					return false;
				}

				Type[] types = new Type[] { typeof(ConfigurationInfo) };
				var serializer = new XmlSerializer(typeof(ConfigurationInfo), types);

				// Opened read-only with shared read access so other readers are not blocked.
				using (Stream myStream = Alphaleonis.Win32.Filesystem.File.Open(configPath,
					FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					Configuration = (ConfigurationInfo)serializer.Deserialize(myStream);
				}

			}
			catch (Exception ex)
			{
				// Parse or IO errors are swallowed here and only logged; Init then falls back to
				// defaults.
				result = false;
				LogHelper.UILogger.Error("Load configuration failed", ex);
			}

			return result;
		}

		/// <summary>
		/// Gets the web dav provider.
		/// </summary>
		/// <param name="onlineTarget">The online target.</param>
		/// <returns></returns>
		public OnlineProvider GetWebDavProvider(OnlineTarget onlineTarget)
		{
			// Targets ordered before WebDav in the enum are never WebDav providers, so they return
			// null without a lookup.
			if (onlineTarget < OnlineTarget.WebDav)
			{
				return null;
			}
			// Null if there is no configuration, no WebDav section, no list, or no entry with that
			// target; the first match wins on duplicates.
			return Configuration?.Webdav?.Providers?.Find(item => item.OnlineTarget == onlineTarget);
		}

		/// <summary>
		/// Gets all web dav providers.
		/// </summary>
		/// <returns></returns>
		public IList<OnlineProvider> GetAllWebDavProviders()
		{
			// Returns the configured list itself, so changes by a caller affect the stored
			// configuration; may be null.
			return Configuration?.Webdav?.Providers;
		}

		/// <summary>
		/// The empty static constructor stops the type being marked beforefieldinit, so the
		/// instance is built on first access to Instance.
		/// </summary>
		private class Nested
		{
			static Nested()
			{
				
			}
			internal static readonly ConfigurationManager instance = new ConfigurationManager();
		}
	}
}
