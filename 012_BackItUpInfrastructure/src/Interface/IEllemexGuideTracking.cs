/*
 * Read-only tracking data: four operation levels, a screen, an error code, and extra and error
 * messages.
 */
namespace BackItUp.Infrastructure.Interface
{
    public interface IEllemexGuideTracking
	{
		int ContextOperationLevelOne { get; }
		int ContextOperationLevelTwo { get; }
		int ContextOperationLevelThree { get; }
		int ContextOperationLevelFour { get; }
		int ContextScreen { get; }
		int ContextError { get; }
		string ExtraMessage { get; }
		string ErrorMessage { get; }
	}
}
