// Stand-in for the maker's movie-wizard template scanner (Ellemex.MovieWizardLibrary.ITemplateScanner): the stand-in's
// templates are plain files read when asked for, so no scan runs and none is ever being aborted.
using System.ComponentModel.Composition;
using Ellemex.MovieWizardLibrary;

namespace MovieWizardTemplates
{
    [Export(typeof(ITemplateScanner))]
    public class TemplateScanner : ITemplateScanner
    {
        public bool IsAborting
        {
            get { return false; }
        }
    }
}
