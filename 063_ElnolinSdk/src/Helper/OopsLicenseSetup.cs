/*
 * Sets up a licensing policy for the SDK, keeps that policy and the license object it exposes in
 * static fields, and releases both again. Initialize has to run first, because ReloadLicense and
 * Cleanup assert that these fields are set. ReloadLicense hands the license refresh to
 * OutOfProcess.Default to run.
 */
using Ellemex.Framework.Oops;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Wpf;
using Ellemex.License;
using System;
using System.Diagnostics;
using System.Windows;

namespace Elnolin.Sdk.Helper
{
	public static class OopsLicenseSetup
	{
		private static Ellemex11Policy Policy;

		private static IApplicationLicense License;

		public static void Initialize()
		{
			Ellemex11Policy.Parameters parameter = new Ellemex11Policy.Parameters()
			{
				UseUsageStatistics = false,
				EnableOldGenerationProducts = true
			};
			OopsLicenseSetup.Policy = new Ellemex11Policy(new OopsLicenseSetup.LicensedApplicationFake()
			{
				AppId = EllemexApplicationId.EE
			}, parameter);
			OopsLicenseSetup.Policy.Initialize();
			// The license is looked up on the policy by key, and the 'as' cast leaves it null if
			// the object is not an IApplicationLicense. ReloadLicenseInternal's assert then
			// reports that.
			OopsLicenseSetup.License = OopsLicenseSetup.Policy.GetUnderlyingObject("ApplicationLicense") as IApplicationLicense;
		}

		private static void ReloadLicenseInternal()
		{
			Trace.Assert(OopsLicenseSetup.License != null, "must have license object");
			OopsLicenseSetup.License.ActualiseLicense();
		}

		public static void ReloadLicense()
		{
			OutOfProcess.Default.Invoke(() => OopsLicenseSetup.ReloadLicenseInternal());
		}

		public static void Cleanup()
		{
			Trace.Assert(OopsLicenseSetup.Policy != null, "must have policy object");
			OopsLicenseSetup.Policy.Uninitialize();
			// With both fields cleared, ReloadLicense or a second Cleanup fails its assert until
			// Initialize runs again.
			OopsLicenseSetup.Policy = null;
			OopsLicenseSetup.License = null;
		}

		private class LicensedApplicationFake : ILicensedApplication
		{
			public EllemexApplicationId AppId { get; set; }

			/// <summary>
			/// Each event starts with an empty delegate, so raising it with no subscribers does not
			/// throw.
			/// </summary>
			public event EventHandler<FirstWindowShowEventArgs> FirstWindowShow = delegate(object sender, Ellemex.Framework.Wpf.FirstWindowShowEventArgs e)
			{
			};

			public event EventHandler<LastWindowCloseEventArgs> LastWindowClose = delegate(object sender, Ellemex.Framework.Wpf.LastWindowCloseEventArgs e)
			{
			};

			public event StartupEventHandler Startup = delegate(object sender, StartupEventArgs e)
			{
			};

			public event ExitEventHandler Exit = delegate(object sender, ExitEventArgs e)
			{
			};

			public void SetResource(object key, object value)
			{
			}
		}
	}
}
