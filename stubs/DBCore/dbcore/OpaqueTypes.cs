// Stand-in for the native catalog database (DBCore): catalog types that the wrapper's helpers
// (Module1) only pass along.
namespace dbcore
{
    public struct AppInfo
    {
        public int MajorVersion;
    }

    public struct DBFilterAttrib { }
    public struct DBPathSelectQuery { }
    public struct DBRefFolderAttrib { }
    public struct DBRefFolderTree { }
    public struct DBSmartFilterAttrib { }
    public struct DBTag { }
    public struct DBVolumeSelectQuery { }
    public struct token_node { }
}
