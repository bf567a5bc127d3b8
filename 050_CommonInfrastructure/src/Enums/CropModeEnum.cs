/*
 * Crop modes with explicit contiguous values from 0 to 39, so moving a line never changes a stored
 * number. Mode_Free is 0 and the default.
 */
namespace Common.Infrastructure.Enums
{
    public enum CropModeEnum
    {
        Mode_Free            = 0,
        Mode_Original        = 1,
        Mode_Transposed      = 2,

        Mode_FacebookCover   = 3,
        Mode_FacebookFeed    = 4,
        Mode_Custom          = 5,
        Mode_21_9            = 6,
        Mode_16_10           = 7,
        Mode_16_9            = 8,
        Mode_11_85           = 9,
        Mode_7_5             = 10,
        Mode_5_4             = 11,
        Mode_4_3             = 12,
        Mode_3_2             = 13,
        Mode_1_1             = 14,
        Mode_2_3             = 15,
        Mode_3_4             = 16,
        Mode_4_5             = 17,
        Mode_5_7             = 18,
        Mode_85_11           = 19,
        Mode_9_16            = 20,
        Mode_10_16           = 21,
        Mode_9_21            = 22,
        /// <summary>
        /// The naming style changes from here, but the numbering continues at 23. A new member
        /// needs an unused value such as 40, because C# accepts duplicate enum values without
        /// error.
        /// </summary>
        TenbyEight = 23,
        EIGHTbyTEN = 24,
        EIGHTbyTEN_Landscape = 25,
        FourByThree = 26,
        SevenbyTEN = 27,
        WIDTHbyTEN = 28,
        TEENbyTWELVE = 29,
        NineByTen = 30,
        THREEbyFIVE = 31,
        SQUAREbyINCH = 32,
        FiveByTen = 33,
        Ratio5x3 = 34,
        Ratio8x5 = 35,
        Ratio6x7 = 36,
        Ratio5x8 = 37,
        Width4Inch = 38,
        Width5Inch = 39
    }
}
