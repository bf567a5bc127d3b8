#pragma warning disable 1591

namespace Sydalin.PreviewImage.UserControls {
    
    
    /// <summary>
    /// FitToScreenPreview
    /// </summary>
    public partial class FitToScreenPreview : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 43 "..\..\..\UserControls\FitToScreenPreview.xaml"
        internal Sydalin.PreviewImage.UserControls.FitToScreenPreview Root;
        
        #line default
        #line hidden
        
        #line 63 "..\..\..\UserControls\FitToScreenPreview.xaml"
        internal System.Windows.Media.TranslateTransform TransformImage;
        
        #line default
        #line hidden
        
        #line 64 "..\..\..\UserControls\FitToScreenPreview.xaml"
        internal System.Windows.Media.ScaleTransform ScaleImage;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Sydalin.PreviewImage;component/usercontrols/fittoscreenpreview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\UserControls\FitToScreenPreview.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Root = ((Sydalin.PreviewImage.UserControls.FitToScreenPreview)(target));
            return;
            case 2:
            this.TransformImage = ((System.Windows.Media.TranslateTransform)(target));
            return;
            case 3:
            this.ScaleImage = ((System.Windows.Media.ScaleTransform)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
