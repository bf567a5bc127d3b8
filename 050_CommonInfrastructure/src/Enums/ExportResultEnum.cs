/*
 * Two outcomes: Ok is 0 and the default; CancelledByUser is 1.
 */
namespace Common.Infrastructure.Enums
{
    public enum ExportResultEnum
    {
        Ok,
        CancelledByUser,
    }
}
