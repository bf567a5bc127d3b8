/*
 * Whether an import copies the source images or moves them, with display descriptions.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums.Import
{
    public enum ImportImageActionType
    {
        [Description("Copy Images")]
        CopyImages = 0,

        [Description("Move Images")]
        MoveImages = 1
    }
}
