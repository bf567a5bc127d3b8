/*
 * Color label values for images; UnColored means no label.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum ImageColorType
    {
        [Description("None")]
        UnColored = 0,

        Red = 1,
        Yellow = 2,
        Green = 3,
        Blue = 4,
        Purple = 5
    }
}
