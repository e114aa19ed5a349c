/*
 * Plain data holder carrying one error message for the error dialog.
 */
namespace Elnolin.Sdk.Dialogs
{
  public class ErrorItem
  {
    public string ErrorMessage { get; set; }
  }
}
