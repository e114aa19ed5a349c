/*
 * Holds a layout description that maps a generation to its product lines and each line to its
 * applications, with the folders and registry key paths tied to each level. The types only carry
 * values set from outside and check nothing, so any property, including the dictionaries, may be
 * null. Registry paths come in pairs, one under the local machine hive and one under the current
 * user hive.
 */
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.Toolkit
{
    internal static partial class EllemexSXS
    {
        public class Generation
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public IDictionary<string, ProductLine> ProductLines { get; set; }
        }

        public class ProductLine
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public Folders Folders { get; set; }
            public Registry Registry { get; set; }
            public IDictionary<string, Application> Applications { get; set; }
        }
        public class Folders
        {
            public string AllUsers { get; set; }
            public string CurrentUser { get; set; }
            public string SharedForAll { get; set; }
            public string SharedForGeneration { get; set; }
        }

        public class Registry
        {
            /// <summary>
            /// Keys shared at three scopes: across everything, per product line, and per
            /// application.
            /// </summary>
            public SharedRegistry Shared { get; set; }
            public RegistryKeys Installation { get; set; }
            public RegistryKeys Applications { get; set; }
        }

        public class SharedRegistry
        {
            public RegistryKeys ForAll { get; set; }
            public RegistryKeys ForLines { get; set; }
            public RegistryKeys ForApplications { get; set; }
        }

        public class RegistryKeys
        {
            public string LocalMachine { get; set; }
            public string CurrentUser { get; set; }
        }

        public class Application
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string SubKey { get; set; }
            public string Folder { get; set; }
        }
    }
}
