/*
 * Builds the option lists for the export settings ComboBoxes, each as a new ObservableCollection
 * that pairs an enum value with the label the user sees. The methods are independent and keep no
 * state, and each call creates a fresh collection, so a caller can change its copy without
 * affecting others. Most labels pass through Translate when the method runs, so the active
 * language at that moment is fixed into the returned collection. File format names and bit depths
 * are not translated.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Common;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Localizer.Helpers;

namespace Common.Files.Export
{
    /// <summary>
    /// Methods for getting the ObservableCollection of data models that are typically used
    /// in export-related ComboBoxes.
    /// </summary>
    public static class DataModelsToObservables
    {
        /// <summary>
        /// Format labels are format or product names and are not translated; the order of entries
        /// here is the order the user sees.
        /// </summary>
        public static ObservableCollection<KeyValuePair<FileFormats, string>> GetFileFormats()
        {
            return new ObservableCollection<KeyValuePair<FileFormats, string>>
            {
                FileFormats.JPEG.Create("JPEG"),
                FileFormats.PNG.Create("PNG"),
                FileFormats.TIFF.Create("TIFF"),
                FileFormats.JPEG_2000.Create("JPEG-2000"),
                FileFormats.PSD.Create("Photoshop"),
                FileFormats.PDF.Create("PDF")
            };
        }

        public static ObservableCollection<KeyValuePair<ResizeTypes, string>> GetResizeTypes()
        {
            // Each label is translated at call time, so a collection built before a language
            // switch keeps the old texts until this method is called again.
            return new ObservableCollection<KeyValuePair<ResizeTypes, string>>
            {
                ResizeTypes.ActualSize.Create("Actual Size".Translate()),
                ResizeTypes.LongEdge.Create("Long Edge".Translate()),
                ResizeTypes.ShortEdge.Create("Short Edge".Translate()),
                ResizeTypes.ExplicitDimensions.Create("Dimensions".Translate()),
            };
        }

        public static ObservableCollection<KeyValuePair<SharpenTypes, string>> GetSharpenTypes()
        {
            return new ObservableCollection<KeyValuePair<SharpenTypes, string>>
            {
                SharpenTypes.None.Create("None".Translate()),
                SharpenTypes.Low.Create("Low".Translate()),
                SharpenTypes.Medium.Create("Medium".Translate()),
                SharpenTypes.High.Create("High".Translate()),
            };
        }

        public static ObservableCollection<KeyValuePair<ColorSpaces, string>> GetColorSpaces()
        {
            return new ObservableCollection<KeyValuePair<ColorSpaces, string>>
            {
                ColorSpaces.sRGB.Create("sRGB".Translate()),
                ColorSpaces.AdobeRGB.Create("Adobe RGB".Translate()),
                ColorSpaces.ProPhotoRGB.Create("ProPhoto RGB".Translate()),
            };
        }

        public static ObservableCollection<KeyValuePair<CompressionTypes, string>> GetCompressionTypes()
        {
            return new ObservableCollection<KeyValuePair<CompressionTypes, string>>
            {
                CompressionTypes.None.Create("None".Translate()),
                CompressionTypes.LZW.Create("LZW".Translate()),
                CompressionTypes.PackBits.Create("PackBits".Translate()),
            };
        }

        public static ObservableCollection<KeyValuePair<ColorDepths, string>> GetColorDepths()
        {
            // Bit depths are shown as plain numbers, so Bpp8 appears as "8" and Bpp16 as "16",
            // with no translation.
            return new ObservableCollection<KeyValuePair<ColorDepths, string>>
            {
                ColorDepths.Bpp8.Create("8"),
                ColorDepths.Bpp16.Create("16"),
            };
        }

        public static ObservableCollection<KeyValuePair<ResolutionUnits, string>> GetResolutionUnits()
        {
            // The unit labels are short forms passed through Translate, so each language can
            // supply its own abbreviation.
            return new ObservableCollection<KeyValuePair<ResolutionUnits, string>>
            {
                ResolutionUnits.PixelsPerInch.Create("pixel/inch".Translate()),
                ResolutionUnits.PixelsPerCentimetre.Create("pixel/cm".Translate()),
            };
        }
    }
}
