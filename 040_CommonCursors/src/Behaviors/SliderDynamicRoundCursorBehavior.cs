using System.Windows;
using System.Windows.Controls.Primitives;
using Common.Cursors.Enums;
using Common.MVVM.Helper;

namespace Common.Cursors.Behaviors
{
    /// <summary>
    /// Поведение для применения для фреймворк компонентов с иконками курсоров "Круг - Round" окрашенными в соответствии с состоянием разрешения и
    /// соответсвующимися радиусам слайдера.
    /// Иконка курсора устанавливается на элемент "Thumb", который расположен внутри слайдера.
    /// </summary>
    public class SliderDynamicRoundCursorBehavior : DynamicRoundCursorBehavior
    {
        private Thumb _thumb;

        protected override void OnAttached()
        {
            base.OnAttached();
            // The thumb is looked up on attach by its element name. If the template has not been
            // applied yet, the lookup is repeated when the cursor is set, at the latest on Loaded.
            this._thumb = UIHelper.FindChild(this.AssociatedObject, "Thumb") as Thumb;
            this.AssociatedObject.Loaded += this.OnLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.OnLoaded;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.SetCursor(this.AssociatedObject.IsEnabled, this.CursorRadius, this.Softness, this.HotspotIcon);
        }

        /// <summary>
        /// The arguments passed in are ignored; the behavior's own properties are sent to the thumb
        /// instead.
        /// </summary>
        protected override void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            if (this._thumb == null)
            {
                this._thumb = UIHelper.FindChild(this.AssociatedObject, "Thumb") as Thumb;
            }

            this.SetCursor(this._thumb, this.CursorRadius, this.Softness, this.HotspotIcon);
        }
    }
}
