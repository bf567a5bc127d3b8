/*
 * Three effect info kinds, in order: Normal, Raw and Img.
 */
namespace Common.Core.Models.Filters
{
    public enum EffectInfoTypeEnum
    {
        Normal,
        Raw,
        Img
    }
}
