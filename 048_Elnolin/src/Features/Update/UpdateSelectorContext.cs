namespace Elnolin.Features.Update
{
	using System.ComponentModel.Composition;

	[Export(typeof(IUpdateSelectorContext))]
	internal class UpdateSelectorContext : IUpdateSelectorContext
	{
		#region IUpdateSelectorContext members

		/// <summary>
		/// Gets the AppId of the caller.
		/// </summary>
		public Ellemex.License.EllemexApplicationId AppId
		{
			get
			{
				// Reported as the product identity in update checks, so it must match the running
				// product.
				return App.AppId;
			}
		}

		/// <summary>
		/// Gets the AppId of the pre-requisite installer.
		/// </summary> 
		public Ellemex.License.EllemexApplicationId PrerequisiteInstallerAppId
		{
			get
			{
				// Fixed identifier, unlike AppId, which follows the running application.
				return Ellemex.License.EllemexApplicationId.AppMN19;
			}
		}

		/// <summary>
		/// Gets the AppId used when contacting Help Studio for updates.
		/// </summary>
		public Ellemex.License.EllemexApplicationId HelpAppId
		{
			get
			{
				// Fixed identifier used only for help-content update checks.
				return Ellemex.License.EllemexApplicationId.HelpAppRN19;
			}
		}

		#endregion
	}
}
