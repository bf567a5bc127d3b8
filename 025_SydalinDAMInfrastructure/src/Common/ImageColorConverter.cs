/*
 * Maps each ImageColorType to a shared circle image and a shared solid brush for showing color
 * labels. The static constructor calls Init once, which parses five hex colors into brushes and
 * loads six PNG images by pack URI. Both Convert methods then only look up these cached instances,
 * so every caller gets the same objects. Any value other than Blue, Green, Red, Yellow and Purple,
 * UnColored included, falls back to the transparent image and brush.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Infrastructure.Common
{
    public static class ImageColorConverter
    {
        /// <summary>
        /// One cached image per label color, plus a transparent one for the default case; all are
        /// assigned only in Init.
        /// </summary>
        private static BitmapImage _transparentCircleImage;
        private static BitmapImage _redCircleImage;
        private static BitmapImage _yellowCircleImage;
        private static BitmapImage _greenCircleImage;
        private static BitmapImage _blueCircleImage;
        private static BitmapImage _purpleCircleImage;

        /// <summary>
        /// Brushes matching the images, also assigned only in Init.
        /// </summary>
        private static SolidColorBrush _transparentColor;
        private static SolidColorBrush _redColor;
        private static SolidColorBrush _yellowColor;
        private static SolidColorBrush _greenColor;
        private static SolidColorBrush _blueColor;
        private static SolidColorBrush _purpleColor;

        /// <summary>
        /// Runs once before first use; if Init throws, the type fails with
        /// TypeInitializationException and every later access to the class throws as well.
        /// </summary>
        static ImageColorConverter()
        {
            Init();
        }

        /// <summary>
        /// Returns the cached shared instance, not a new image.
        /// </summary>
        public static BitmapImage ConvertColorTypeToImageSource(ImageColorType imageColorType)
        {
            switch (imageColorType)
            {
                case ImageColorType.Blue:
                    return _blueCircleImage;
                case ImageColorType.Green:
                    return _greenCircleImage;
                case ImageColorType.Red:
                    return _redCircleImage;
                case ImageColorType.Yellow:
                    return _yellowCircleImage;
                case ImageColorType.Purple:
                    return _purpleCircleImage;
                default:
                    return _transparentCircleImage;
            }
        }

        /// <summary>
        /// Same mapping as ConvertColorTypeToImageSource; both switches must list the same colors,
        /// or a label gets a transparent image or brush in one of them.
        /// </summary>
        public static SolidColorBrush ConvertColorTypeToBrush(ImageColorType imageColorType)
        {
            switch (imageColorType)
            {
                case ImageColorType.Blue:
                    return _blueColor;
                case ImageColorType.Green:
                    return _greenColor;
                case ImageColorType.Red:
                    return _redColor;
                case ImageColorType.Yellow:
                    return _yellowColor;
                case ImageColorType.Purple:
                    return _purpleColor;
                default:
                    return _transparentColor;
            }
        }

        private static void Init()
        {
            // ColorConverter.ConvertFromString returns object, hence the cast to Color; each
            // string is in #AARRGGBB form with full alpha.
            var redColor = (Color) ColorConverter.ConvertFromString("#ffff554c");
            var yellowColor = (Color) ColorConverter.ConvertFromString("#ffffef0b");
            var greenColor = (Color) ColorConverter.ConvertFromString("#ff66f036");
            var blueColor = (Color) ColorConverter.ConvertFromString("#ff009bff");
            var purpleColor = (Color) ColorConverter.ConvertFromString("#ffe473ff");

            // Created with no color argument; this brush is what the default case returns.
            _transparentColor = new SolidColorBrush();
            _redColor = new SolidColorBrush(redColor);
            _yellowColor = new SolidColorBrush(yellowColor);
            _greenColor = new SolidColorBrush(greenColor);
            _blueColor = new SolidColorBrush(blueColor);
            _purpleColor = new SolidColorBrush(purpleColor);

            // Pack URIs load from the Sydalin.DAM.Gallery assembly, so that assembly must be
            // available to the running application.
            _transparentCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/TransparentCircle.png",
                UriKind.Absolute));
            _redCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/RedCircle.png", UriKind.Absolute));
            _yellowCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/YellowCircle.png", UriKind.Absolute));
            _greenCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/GreenCircle.png", UriKind.Absolute));
            _blueCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/BlueCircle.png", UriKind.Absolute));
            _purpleCircleImage = new BitmapImage(new Uri(
                @"pack://application:,,,/Sydalin.DAM.Gallery;component/Resources/PurpleCircle.png", UriKind.Absolute));
        }
    }
}
