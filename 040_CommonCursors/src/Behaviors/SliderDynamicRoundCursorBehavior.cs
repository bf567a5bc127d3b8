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
            // The thumb is looked up only once, on attach, by its element name. If the template
            // has not been applied yet, or the name differs, _thumb stays null.
            this._thumb = UIHelper.FindChild(this.AssociatedObject, "Thumb") as Thumb;
        }

        /// <summary>
        /// The arguments passed in are ignored; the behavior's own properties are sent to the thumb
        /// instead.
        /// </summary>
        protected override void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            this.SetCursor(this._thumb, this.CursorRadius, this.Softness, this.HotspotIcon);
        }
    }
}
