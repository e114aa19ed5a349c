using ACMELib;

namespace Ellemex.MovieWizardLibrary
{
    /// <summary>
    /// A menu template, known by its id.
    /// </summary>
    public interface IMenuTemplateInfo
    {
        _ACMEGUIDplusVariant GuidPlus { get; }
    }
}
