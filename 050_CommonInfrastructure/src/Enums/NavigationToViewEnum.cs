namespace Common.Infrastructure.Enums
{
    public enum NavigationToViewEnum
    {
        /// <summary>
        /// Values are explicit, so inserting a member does not shift the others.
        /// </summary>
        None = 0,
        Tutorial = 1,
        Login = 2,
        LoadImage = 3,
        Move = 4,
        Brush = 5,
        GradientMask = 6,
        RadialMask = 7,
        Transform = 8,
        Clone = 9,
        Erase = 10,
        Denoise = 11,
        Crop = 12,
        LuminosityMask = 13,
        HDRSelectDialog = 14,
        DodgeBurn = 15,
        SunRays = 16,
        SetOrientation = 17,
        Gallery = 18,
        Picker = 19,
        Preview = 20,
        PlaceCenter = 21,
        Onboarding = 22,
        PartMarketView = 23,

        // Views of other editions that share Common.Core; this program never shows them.
        Home = 24,
        Upscale = 25,
        Super = 26,
        ArtClassifier = 27,
        Settings = 28,
        ColorEnhance = 29,
        Localization = 30,
        Restore = 31,
        CopyMove = 32,
        Noise = 33,
        Unblur = 34,
        DarkSaver = 35,
        IrregularSaver = 36,
        EnlargeCanvas = 37,
        Collage = 38,
        CollageColor = 39,
        CommonToolState = 40,
        AdjustmentsToolState = 41,
        SmartColoringView = 42,
        OverlayGenerationState = 43,
        ArtisticPanelToolState = 44,
        CurvesToolState = 45,
        SelectiveHSLToolState = 46,
        Canvas = 47,
        Camera = 48,
        Distortion = 49,
        CopySpace = 50
    }
}
