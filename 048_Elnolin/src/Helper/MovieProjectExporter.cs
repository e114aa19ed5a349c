using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Elnolin.Helper
{
    /// <summary>
    /// Describes a movie project
    /// </summary>
    public class MovieProject
    {
        /// <summary>
        /// Gets or sets the project schema path
        /// </summary>
        public string SchemaPath { get; set; }

        /// <summary>
        /// Gets or sets the project path
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// Gets or sets the timeline path
        /// </summary>
        public string TimelinePath { get; set; }
    }

    /// <summary>
    /// An exporter for movie projects
    /// </summary>
    public class MovieProjectExporter : ProjectExporter
    {
        /// <summary>
        /// Exports a project for the given slideshow
        /// </summary>
        /// <param name="slideshow">The slideshow</param>
        /// <returns>Returns the paths of the created schema, project and timeline files</returns>
        public static MovieProject Export(ISlideshow slideshow)
        {
            // The schema name is fixed, so every export overwrites the same schema file, while
            // project and timeline names carry a new GUID each time.
            string tempFolder = Path.GetTempPath();

            var result = new MovieProject()
            {
                SchemaPath = Path.Combine(tempFolder, "MediaHubProject.xsd"),
                ProjectPath = Path.Combine(tempFolder, "MediaHubMovieProject_" + Guid.NewGuid() + ".xml"),
                TimelinePath = Path.Combine(tempFolder, "Timeline_" + Guid.NewGuid() + ".xml"),
            };

            //write the schema file
            var xDoc = XmlHelpers.ReadXmlFromResources(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/MediaHubProject.xsd"));
            // Saving an empty document from a missing resource throws here, before any other file
            // is written.
            xDoc.Save(result.SchemaPath);

            //write the timeline to disk
            var timeline = ToTimeline(slideshow);
            // The timeline is written before the project XML because the project element refers to
            // this path.
            timeline.StoreToXml(result.TimelinePath);

            //create the project xml
            XNamespace xsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
            // noNamespaceSchemaLocation is relative, so the project only resolves its schema while
            // both files sit in the same temporary folder.
            var project = new XDocument(
                            new XElement("MediaHubProject",
                                            new XAttribute(XNamespace.Xmlns + "xsi", xsiNamespace),
                                            new XAttribute(xsiNamespace + "noNamespaceSchemaLocation", "MediaHubProject.xsd"),
                                            new XAttribute("Version", "1"),
                                            new XElement("MovieProject", CreateSlideshowElement(slideshow, result.TimelinePath))
                                        )
                            );

            var schemaSet = new XmlSchemaSet();
            // The schema set is empty, so validation only reports messages to the trace and never
            // stops the save.
            project.Validate(schemaSet, (object obj, ValidationEventArgs eventArgs) => { System.Diagnostics.Trace.TraceInformation(eventArgs.Message); });

            project.Save(result.ProjectPath);

            return result;
        }


        /// <summary>
        /// Transforms the given slideshow data to a timeline
        /// </summary>
        /// <param name="slideshow">The slideshow which will be transcoded</param>
        /// <returns>Returns the creates NeTimeline object for NEE</returns>
        private static NEE.NeTimeline ToTimeline(ISlideshow slideshow)
        {
            var videoFormat = ProjectExporterHelpers.GetVideoFormatFor(slideshow);
            return SlideshowExtensions.ToTimeline(slideshow, videoFormat);
        }

        /// <summary>
        /// Deletes the specified project and all files refer to it
        /// </summary>
        /// <param name="project">The project to delete</param>
        public static void Delete(MovieProject project)
        {
            // Each path is deleted in turn; a throw from one deletion leaves the later files on
            // disk.
            if (project == null)
                throw new ArgumentNullException("project");

            Ellemex.MediaLibrary.FileOperations.Delete(project.SchemaPath);
            Ellemex.MediaLibrary.FileOperations.Delete(project.ProjectPath);
            Ellemex.MediaLibrary.FileOperations.Delete(project.TimelinePath);
        }
    }
}
