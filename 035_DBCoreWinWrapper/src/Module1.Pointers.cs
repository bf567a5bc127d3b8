using std;
using dbcore;

/// <summary>
/// The native free functions that the wrapper classes call on their shared pointers and clauses.
/// </summary>
partial class Module1
{
    unsafe internal static void ResetImagePointer(ImageSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetPathPointer(PathSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetUserAttribPointer(UserAttribSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetExivAttribPointer(ExivAttribSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetClausePointer(ClauseSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetFilterPointer(FilterSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetRefFolderPointer(RefFolderSharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetImgSelectQueryPointer(ImgSelectQuerySharedPtr* pointer)
    {
        pointer->reset();
    }

    unsafe internal static void ResetVolumePointer(OpaqueBlock16A* pointer)
    {
        pointer->reset();
    }

    /// <summary>
    /// The clause becomes "clause AND other".
    /// </summary>
    unsafe internal static void AddAssignClause(DBClause* clause, DBClause* other)
    {
        clause->AddAssign(other);
    }

    /// <summary>
    /// The clause becomes "clause OR other".
    /// </summary>
    unsafe internal static void OrAssignClause(DBClause* clause, DBClause* other)
    {
        clause->OrAssign(other);
    }

    unsafe internal static EntityType GetFavoriteAliasEntityType(DBEntityFavoriteAlias* alias)
    {
        return alias->GetEntityType();
    }
}
