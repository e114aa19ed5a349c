// Stand-in for the maker's movie-wizard template manager (Ellemex.MovieWizardLibrary.ITemplateManager), which no part
// holds. Templates are the template files the movie-wizard stand-in reads (stubs/EllemexMovieWizard, NeMWTemplateClass),
// one per label: "<label>.xml" in the "MovieWizardTemplates" folder beside this assembly. No menu templates exist, so
// every template info has none and the publish path leaves its menus out.
using System;
using System.ComponentModel.Composition;
using System.IO;
using ACMELib;
using Ellemex.MovieWizardLibrary;
using EllemexMovieWizard;
using NAE;
using NEE;

namespace MovieWizardTemplates
{
    [Export(typeof(ITemplateManager))]
    public class TemplateManager : ITemplateManager
    {
        private static readonly IMovieWizardTemplateInfo NoMenus = new TemplateInfo();

        public TemplateManager()
            : this(Path.Combine(Path.GetDirectoryName(typeof(TemplateManager).Assembly.Location) ?? string.Empty, "MovieWizardTemplates"))
        {
        }

        public TemplateManager(string templateFolder)
        {
            TemplateFolder = templateFolder;
        }

        public string TemplateFolder { get; private set; }

        /// <summary>
        /// The template info used when a label names no template: no menu templates.
        /// </summary>
        public IMovieWizardTemplateInfo FallbackMovieWizardTemplateInfo
        {
            get { return NoMenus; }
        }

        /// <summary>
        /// Loads the template of the label through the movie wizard; null when the label names no template file. The
        /// template files hold no per-aspect-ratio variants, so every ratio loads the same one.
        /// </summary>
        public INeMWTemplate LoadMovieWizardTemplate(string templateLabel, TLAspectRatio aspectRatio)
        {
            string path = GetTemplatePath(templateLabel);
            return path == null ? null : new NeMovieWizard().LoadTemplate(path, string.Empty);
        }

        public IMovieWizardTemplateInfo GetMovieWizardTemplateInfo(string templateLabel)
        {
            return GetTemplatePath(templateLabel) == null ? null : new TemplateInfo();
        }

        /// <summary>
        /// No template carries a menu template, so no id can be applied.
        /// </summary>
        public void ApplyMenuTemplate(_ACMEGUIDplusVariant menuTemplateId, AEProject project, IAEParser parser)
        {
            throw new InvalidOperationException("No menu template has the id " + menuTemplateId.guid + ".");
        }

        private string GetTemplatePath(string templateLabel)
        {
            if (string.IsNullOrEmpty(templateLabel) || templateLabel.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }

            string path = Path.Combine(TemplateFolder, templateLabel + ".xml");
            return File.Exists(path) ? path : null;
        }

        private sealed class TemplateInfo : IMovieWizardTemplateInfo
        {
            public IMenuTemplateInfo MenuTemplateInfo16By9HD
            {
                get { return null; }
            }

            public IMenuTemplateInfo MenuTemplateInfo16By9SD
            {
                get { return null; }
            }

            public IMenuTemplateInfo MenuTemplateInfo4By3SD
            {
                get { return null; }
            }
        }
    }
}
