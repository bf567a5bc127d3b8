/*
 * Turns crop mode values into display labels. Named modes are passed through Translate, while
 * ratio modes return fixed "width : height" text that is not translated. The 1:1 mode mixes both,
 * adding a translated "Square" in parentheses. Values with no case fall back to the enum's own
 * name.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Crop.Converters
{
    public static class CropModeEnumExtension
    {
        /// <summary>
        /// Because an instance method wins over an extension method, a plain cropMode.ToString()
        /// call still gets the enum name; this label is only reached by passing the bool or calling
        /// the method on the static class.
        /// </summary>
        public static string ToString(this CropModeEnum cropMode, bool isFullName = false)
        {
            switch (cropMode)
            {
                case CropModeEnum.Mode_Free:
                    return "Free".Translate();
                case CropModeEnum.Mode_Original:
                    return "Original".Translate();
                case CropModeEnum.Mode_Transposed:
                    return "Transposed".Translate();
                case CropModeEnum.Mode_FacebookCover:
                    return "Facebook Cover".Translate();
                case CropModeEnum.Mode_FacebookFeed:
                    return "Facebook Feed".Translate();
                case CropModeEnum.Mode_Custom:
                    // isFullName changes only this case: true gives the "Enter Custom ..." text
                    // and false the short "Custom" text.
                    return isFullName ? "Enter Custom ...".Translate() : "Custom".Translate();
                case CropModeEnum.Mode_21_9:
                    return "21 : 9";
                case CropModeEnum.Mode_16_10:
                    return "16 : 10";
                case CropModeEnum.Mode_16_9:
                    return "16 : 9";
                // Fractional sides keep their decimal, so 11 by 8.5 shows as "11 : 8.5".
                case CropModeEnum.Mode_11_85:
                    return "11 : 8.5";
                case CropModeEnum.Mode_7_5:
                    return "7 : 5";
                case CropModeEnum.Mode_5_4:
                    return "5 : 4";
                case CropModeEnum.Mode_4_3:
                    return "4 : 3";
                case CropModeEnum.Mode_3_2:
                    return "3 : 2";
                case CropModeEnum.Mode_1_1:
                    // If Translate returns "Square" unchanged, the result is "1 : 1 (Square)".
                    var square = "Square".Translate();
                    return "1 : 1" + " (" + square + ")";
                case CropModeEnum.Mode_2_3:
                    return "2 : 3";
                case CropModeEnum.Mode_3_4:
                    return "3 : 4";
                case CropModeEnum.Mode_4_5:
                    return "4 : 5";
                case CropModeEnum.Mode_5_7:
                    return "5 : 7";
                case CropModeEnum.Mode_85_11:
                    return "8.5 : 11";
                case CropModeEnum.Mode_9_16:
                    return "9 : 16";
                case CropModeEnum.Mode_10_16:
                    return "10 : 16";
                case CropModeEnum.Mode_9_21:
                    return "9 : 21";
                default:
                    // This binds to Enum.ToString rather than to this method, so it does not
                    // recurse and yields the member name.
                    return cropMode.ToString();
            }
        }
    }
}
