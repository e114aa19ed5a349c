/*
 * Carries a tracked page view: the module and page names, a product id and a theme URL. All of
 * them are read-only once the internal Create has built the instance.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleTrackPageViewEventArgs : EventArgs
	{
		private readonly string _moduleName;
		private readonly string _pageName;
		private readonly string _productId;
		private readonly string _themeUrl;

		internal static ModuleTrackPageViewEventArgs Create(string moduleName, string pageName, string productId, string themeUrl)
		{
			return new ModuleTrackPageViewEventArgs(moduleName, pageName, productId, themeUrl);
		}

		public string ModuleName { get { return _moduleName; } }
		public string PageName { get { return _pageName; } }
		public string ProductId { get { return _productId; } }
		public string ThemeUrl { get { return _themeUrl; } }

		/// <summary>
		/// Arguments go straight into the fields in the same order and none are checked, so any of
		/// them may be null.
		/// </summary>
		private ModuleTrackPageViewEventArgs(string moduleName, string pageName, string productId, string themeUrl)
		{
			_moduleName = moduleName;
			_pageName = pageName;
			_productId = productId;
			_themeUrl = themeUrl;
		}
	}
}
