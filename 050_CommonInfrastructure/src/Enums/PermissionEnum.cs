namespace Common.Infrastructure.Enums
{
    public enum PermissionEnum
    {
        /// <summary>
        /// Values are implicit from 0, so a member added anywhere but the end renumbers every later
        /// permission.
        /// </summary>
        LoadRAWImages = 0, // Permission to load RAW images
        /// <summary>
        /// Shares the RAW comment wording but is a separate permission with its own value.
        /// </summary>
        Load32bitImages, // and 32-bit images
        LoadMore3ImgesToHDR, // Permission to select more then 3 images for HDR window
        LoadDocument, // Permission to load document and create a new document
        SaveDocument, // Permission to save document
        LightroomPlugin, // Permission to work as Lightroom plugin
        PhotoshopPlugin, // Permission to work as Photoshop plugin
        PhotoshopElementsPlugin, // Permission to work as Photoshop Elements plugin
        LuminosityMask, // Permission to use LM tool
        LinearGradientMask, // Permission to use Linear Gradient Mask tool
        RadialGradientMask, // Permission to use Radial Gradient Mask tool
        FeatherDensity, // Permission to using slider "Feather"
        DodgeBurn, // Permission to using DodgeBurn tool
        ChromaticAbberationReduction, // Permission to using Chromatic Abberation Reduction
        Transform, // Permission to using Transform control
        LensCorrection, // Permission to using Lens correction control
        History, // Permission to using History control
        Layers, // Permission to using Layers control
        UserPresets, // Permission to using User Presets
        /// <summary>
        /// These three preset packs are gated one by one.
        /// </summary>
        TreyRatcliffPresets,
        CaptainKimoPresets,
        SergeRamelliPresets,
        ExportNotOnlysRGB, // Permission to export image not only to sRGB format
        ResizeOnExport, // Permission to resize image while exporting
        SharpenOnExport, // Permission to sharpen image while exporting
        BatchProcessing, // Permission to using BatchProcessing
        ShowRightPanel, // Permission to show right panel
        HidePresetsList, // Permission to hide preset list
        ToolsBesidesCrop, // Permission to using tools besides Crop
        LoadBracketsAsNewLayer, // Permission to open images as layers
        /// <summary>
        /// Last value, 30; new permissions go after it.
        /// </summary>
        LoadHDRImageFormats, // Permission to open EXR / HDRi / HDRi RAW files
        LuminanceContrast, // Permission to use the Luminance Contrast layer
        PresetsForAll // Permission to show the presets panel (026 top toolbar)
    }
}
