/*
 * Plain data types that describe where side-by-side product installations keep their files and
 * registry keys. A Generation holds its ProductLines by string key, and each ProductLine holds its
 * Folders, its Registry locations and its Applications by key. None of the properties has a
 * default, so any property left unset reads as null.
 */
namespace BraveRex
{
    using System.Collections.Generic;
    using Microsoft.Win32;

    static partial class EllemexSXS
    {
        public class Generation
        {
            public string Id { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Keyed by string. Each ProductLine also carries its own Id, and nothing here checks
            /// that a key matches that Id.
            /// </summary>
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

        /// <summary>
        /// Keys shared across lines are kept apart from keys for one installation or for its
        /// applications, and each is a RegistryKeys pair.
        /// </summary>
        public class Registry
        {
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

        /// <summary>
        /// Each registry location is given as two path strings, one for the local-machine hive and
        /// one for the current-user hive.
        /// </summary>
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
