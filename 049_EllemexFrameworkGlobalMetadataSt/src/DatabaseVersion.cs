using System;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// One version of the database scheme and how to set it up
    /// </summary>
    class DatabaseVersion
    {
        /// <summary>
        /// Embedded SQL script, named relative to the namespace, that sets up this version
        /// </summary>
        public string SetupScriptResource { get; set; }

        public Version Version { get; set; }

        /// <summary>
        /// Action run after the script was committed
        /// </summary>
        public Action<IDataStorageAdapter, Version> CustomSetupAction { get; set; }
    }
}
