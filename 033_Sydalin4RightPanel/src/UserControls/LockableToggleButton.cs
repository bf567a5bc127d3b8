/*
 * A toggle button whose user toggling can be switched off through the LockToggle dependency
 * property, which defaults to false.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Sydalin4.RightPanel.UserControls
{
    public class LockableToggleButton : ToggleButton
    {
        /// <summary>
        /// Only the click-driven state change is blocked; setting IsChecked directly or through a
        /// binding still works while LockToggle is true.
        /// </summary>
        protected override void OnToggle()
        {
            if (!LockToggle)
            {
                base.OnToggle();
            }
        }

        #region DependencyProperties
        
        public static readonly DependencyProperty LockToggleProperty = 
            DependencyProperty.Register(nameof(LockToggle), typeof(bool), typeof(LockableToggleButton), new UIPropertyMetadata(false));

        #endregion

        #region Public Properties

        public bool LockToggle
        {
            get { return (bool)GetValue(LockToggleProperty); }
            set { SetValue(LockToggleProperty, value); }
        }

        #endregion
    }
}
