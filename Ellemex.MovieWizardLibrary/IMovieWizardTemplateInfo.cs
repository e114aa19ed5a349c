namespace Ellemex.MovieWizardLibrary
{
    /// <summary>
    /// A movie wizard template and the menu templates that go with it for each picture format;
    /// a format without one is null.
    /// </summary>
    public interface IMovieWizardTemplateInfo
    {
        IMenuTemplateInfo MenuTemplateInfo16By9HD { get; }

        IMenuTemplateInfo MenuTemplateInfo16By9SD { get; }

        IMenuTemplateInfo MenuTemplateInfo4By3SD { get; }
    }
}
