/*
 * Three options numbered 0 to 2 in declaration order.
 */
namespace Common.Infrastructure.Enums
{
    public enum DevelopParametersEnum
    {
        FixLensDistortion,
        RemoveChromaticAberration,
        Defringe
    }
}
