namespace Ellemex.MovieWizardLibrary
{
    /// <summary>
    /// Scans for installed templates; IsAborting tells that a running scan is being stopped.
    /// </summary>
    public interface ITemplateScanner
    {
        bool IsAborting { get; }
    }
}
