// Stand-in for the native catalog database (DBCore): the shared pointers to its objects. Each is a
// SharedBlock (object pointer first, then the use count); reset() drops this pointer's share.
namespace std
{
    /// <summary>Shared pointer to a dbcore.DBImage.</summary>
    public struct ImageSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBPath.</summary>
    public struct PathSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBUserImgAttrib.</summary>
    public struct UserAttribSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBExivImgAttrib.</summary>
    public struct ExivAttribSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBClause.</summary>
    public struct ClauseSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBFilter.</summary>
    public struct FilterSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBRefFolder.</summary>
    public struct RefFolderSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBEntityFavoriteAlias.</summary>
    public struct FavoriteAliasSharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBImgSelectQuery.</summary>
    public struct ImgSelectQuerySharedPtr
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBVolume.</summary>
    public struct OpaqueBlock16A
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBReactor.</summary>
    public struct NativeReactorRef
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBImgHistoryState.</summary>
    public struct NativeHistoryStateRef
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBPreview.</summary>
    public struct NativePreviewRef
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBResource.</summary>
    public struct NativeResourceRef
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a dbcore.DBSmartFilter.</summary>
    public struct NativeSmartFilterRef
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }

    /// <summary>Shared pointer to a std.NativeImageToPathMap.</summary>
    public struct OpaqueBlock16G
    {
        public SharedBlock _Block;

        public void reset()
        {
            _Block.reset();
        }
    }
}
