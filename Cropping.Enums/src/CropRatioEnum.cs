namespace Cropping.Enums
{
    /// <summary>
    /// The aspect ratio the crop frame keeps; the name gives width by height (Free keeps none,
    /// Original keeps the image's, Custom the entered one).
    /// </summary>
    public enum CropRatioEnum
    {
        Free,
        Original,
        Custom,
        Square,
        SQUAREbyINCH,
        TenbyEight,
        EIGHTbyTEN,
        EIGHTbyTEN_Landscape,
        SevenbyFive,
        SevenbyTEN,
        SixteenbyNine,
        THREEbyTWO,
        TwoByThree,
        FOURbyFIVE,
        FIVEbyFOUR,
        FOURbyTHREE,
        FourByThree,
        FIVEbySEVEN,
        THREEbyFIVE,
        TEENbyTWELVE,
        NineByTen,
        FiveByTen,
        WIDTHbyTEN
    }
}
