/*
 * Connects the render manager to the GlImageControl declared in the markup. Registers dependency
 * properties for the image viewbox width and height and for mask visibility.
 * OnPartImageSizeChanged copies a size into the two viewbox properties.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.GLImageView.UserControls;
using Common.ImageView.UserControls;
using Common.Styles.UserControls;
using Unity;

namespace Common.GLImageView.Views
{
    /// <summary>
    /// Interaction logic for GLImageView.xaml
    /// </summary>
    public partial class GLImageView : UserControl
    {
        public GLImageView(IRenderManager renderManager)
        {
            // Must run first, because InitializeComponent creates GlImageControl and the field is
            // null before it.
            InitializeComponent();
            GlImageControl.SetRenderManager(renderManager);
        }

        /// <summary>
        /// The default is written as 0.0 because it must match the registered double type; an int 0
        /// would make registration throw.
        /// </summary>
        public static readonly DependencyProperty ImageViewboxWidthProperty =
            DependencyProperty.Register("ImageViewboxWidth", typeof(double),
                typeof(GLImageView), new PropertyMetadata(0.0));

        public double ImageViewboxWidth
        {
            get { return (double)GetValue(ImageViewboxWidthProperty); }
            set { SetValue(ImageViewboxWidthProperty, value); }
        }

        public static readonly DependencyProperty ImageViewboxHeightProperty =
            DependencyProperty.Register("ImageViewboxHeight", typeof(double),
                typeof(GLImageView), new PropertyMetadata(0.0));

        public double ImageViewboxHeight
        {
            get { return (double)GetValue(ImageViewboxHeightProperty); }
            set { SetValue(ImageViewboxHeightProperty, value); }
        }

        public static readonly DependencyProperty IsMaskVisibleProperty =
            DependencyProperty.Register("IsMaskVisible", typeof(bool),
                typeof(GLImageView), new PropertyMetadata(false));


        /// <summary>
        /// Writes through SetValue directly, which has the same effect as assigning the CLR wrapper
        /// properties.
        /// </summary>
        private void OnPartImageSizeChanged(Size size)
        {
            SetValue(ImageViewboxWidthProperty, size.Width);
            SetValue(ImageViewboxHeightProperty, size.Height);
        }
    }
}
