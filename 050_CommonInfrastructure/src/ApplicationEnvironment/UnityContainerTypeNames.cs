    namespace Common.Infrastructure.ApplicationEnvironment
    {
        /// <summary>
        /// Enum UnityContainerTypeNames
        /// </summary>
        public enum UnityContainerTypeNames
        {
            /// <summary>
            /// The startup migration dialog name
            /// </summary>
            StartupMigrationDialog,
            /// <summary>
            /// The open catalog migration dialog name
            /// </summary>
            OpenCatalogMigrationDialog,

        }
    }
