/*
 * Code-behind for a texture preview control. It exposes a caption, an image, a texture-loading
 * command, horizontal and vertical flip inputs and a processing flag as dependency properties.
 * Three change callbacks turn public inputs into private derived properties. Image sets
 * IsImageAdded to whether an image is present, FlipH sets ReflectImage to -1 or 1, and FlipV sets
 * RotateImage to 180 or 0. The derived defaults of false, 1 and 0 match the state with no image
 * and no flips.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Common.Filters.UserControls
{
    public partial class EffectTexturPreview
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof (string), typeof (EffectTexturPreview), new PropertyMetadata(default(string)));
        public string Caption
        {
            get { return (string) GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// OnImagePropertyChanged keeps IsImageAdded in step with this property.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof (BitmapSource), typeof (EffectTexturPreview), new PropertyMetadata(default(BitmapSource), OnImagePropertyChanged));
        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty LoadTextureCommandProperty = DependencyProperty.Register(
            "LoadTextureCommand", typeof (ICommand), typeof (EffectTexturPreview));
        public ICommand LoadTextureCommand
        {
            get { return (ICommand) GetValue(LoadTextureCommandProperty); }
            set{SetValue(LoadTextureCommandProperty, value);}
        }

        /// <summary>
        /// FlipH and FlipV are doubles, but only their sign matters to the callbacks: any value
        /// above zero counts as set.
        /// </summary>
        public static readonly DependencyProperty FlipHProperty = DependencyProperty.Register(
            "FlipH", typeof (double), typeof (EffectTexturPreview), new PropertyMetadata(default(double), OnFlipHPropertyChanged));
        public double FlipH
        {
            get { return (double) GetValue(FlipHProperty); }
            set { SetValue(FlipHProperty, value); }
        }

        public static readonly DependencyProperty FlipVProperty = DependencyProperty.Register(
            "FlipV", typeof (double), typeof (EffectTexturPreview), new PropertyMetadata(default(double), OnFlipVPropertyChanged));
        public double FlipV
        {
            get { return (double) GetValue(FlipVProperty); }
            set { SetValue(FlipVProperty, value); }
        }

        public static readonly DependencyProperty IsShowProcessingProperty = DependencyProperty.Register(
            "IsShowProcessing", typeof (bool), typeof (EffectTexturPreview), new PropertyMetadata(default(bool)));
        public bool IsShowProcessing
        {
            get { return (bool) GetValue(IsShowProcessingProperty); }
            set { SetValue(IsShowProcessingProperty, value); }
        }

        /// <summary>
        /// The private registration lets only this class write IsImageAdded; it is derived from
        /// Image and not set directly.
        /// </summary>
        private static readonly DependencyProperty IsImageAddedProperty = DependencyProperty.Register(
            "IsImageAdded", typeof (bool), typeof (EffectTexturPreview), new PropertyMetadata(default(bool)));
        private bool IsImageAdded
        {
            get { return (bool) GetValue(IsImageAddedProperty); }
            set { SetValue(IsImageAddedProperty, value); }
        }

        /// <summary>
        /// The default of 1.0 matches FlipH at its default of 0, so an untouched control is not
        /// reflected.
        /// </summary>
        private static readonly DependencyProperty ReflectImageProperty = DependencyProperty.Register(
            "ReflectImage", typeof (double), typeof (EffectTexturPreview), new PropertyMetadata(1.0));
        private double ReflectImage
        {
            get { return (double) GetValue(ReflectImageProperty); }
            set { SetValue(ReflectImageProperty, value); }
        }

        /// <summary>
        /// The default of 0.0 matches FlipV at its default of 0.
        /// </summary>
        private static readonly DependencyProperty RotateImageProperty = DependencyProperty.Register(
            "RotateImage", typeof (double), typeof (EffectTexturPreview), new PropertyMetadata(0.0));
        private double RotateImage
        {
            get { return (double) GetValue(RotateImageProperty); }
            set { SetValue(RotateImageProperty, value); }
        }

        public EffectTexturPreview()
        {
            // InitializeComponent loads the control's XAML part.
            InitializeComponent();
        }

        /// <summary>
        /// The sender check guards the cast; the callback only acts on EffectTexturPreview
        /// instances.
        /// </summary>
        private static void OnImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as EffectTexturPreview;
            if (control == null) 
                return;

            control.IsImageAdded = control.Image != null;
        }

        private static void OnFlipHPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as EffectTexturPreview;
            if (control == null)
                return;
            
            // FlipH 1 gives ReflectImage -1. Zero or any negative value restores 1.
            control.ReflectImage = control.FlipH > 0 ? -1d : 1d;
        }

        private static void OnFlipVPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as EffectTexturPreview;
            if (control == null)
                return; 
            
            // A positive FlipV gives a 180-degree RotateImage rather than a separate vertical
            // mirror value. Zero or negative gives 0.
            control.RotateImage = control.FlipV > 0 ? 180 : 0;
        }
    }
}
