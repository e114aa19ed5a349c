using Ellemex.Framework.Toolkit;
using Ellemex.License;

namespace Ellemex.Framework.Policy
{
	/// <summary>
	/// The policy as an <see cref="Ellemex.Framework.Wpf.EllemexApplication"/> takes it: made for
	/// an application id, and handed the application when it starts.
	/// </summary>
	public partial class Ellemex11Policy
	{
		private readonly EllemexApplicationId appId;

		private readonly bool madeForAppId;

		public Ellemex11Policy(EllemexApplicationId appId, bool enableOldGenerationProducts)
			: this(null, new Parameters { EnableOldGenerationProducts = enableOldGenerationProducts })
		{
			this.appId = appId;
			madeForAppId = true;
		}

		public EllemexApplicationId AppId
		{
			get { return madeForAppId ? appId : licensedApplication.AppId; }
		}

		public void Attach(ILicensedApplication application)
		{
			lock (usage)
			{
				if (isInitialized)
				{
					throw new FrameworkException("Application attached after license initialization");
				}
				licensedApplication = application;
			}
		}
	}
}
