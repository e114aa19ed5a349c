namespace Utilities.Validation
{
    /// <summary>
    /// A form that its validation rules tell whether its input is valid.
    /// </summary>
    public interface IValidationExceptionHandler
    {
        bool IsValid { get; set; }
    }
}
