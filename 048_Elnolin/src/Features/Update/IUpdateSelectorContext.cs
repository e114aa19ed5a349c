namespace Elnolin.Features.Update
{
	using Ellemex.License;

	/// <summary>
	/// The application ids an update check names (UpdateSelectorContext implements it).
	/// </summary>
	public interface IUpdateSelectorContext
	{
		EllemexApplicationId AppId { get; }

		EllemexApplicationId PrerequisiteInstallerAppId { get; }

		EllemexApplicationId HelpAppId { get; }
	}
}
