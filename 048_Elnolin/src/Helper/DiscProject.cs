using System.Collections.Generic;
using System.Windows;
using Elnolin.Sdk.ViewModels;
using System.Xml.Schema;
using Elnolin.DataModel;

namespace Elnolin.Helper
{
    /// <summary>
    /// Describes a disc project
    /// </summary>
    public class DiscProject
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
        /// Gets or sets the artifact paths
        /// </summary>
        public IEnumerable<string> ArtifactPaths { get; set; }
    }
}
