/*
 * Five kinds numbered 0 to 4; Slider is the default.
 */
namespace Common.Infrastructure.Enums
{
    public enum EffectType
    {
        Slider,
        Combobox,
        Checkbox,
        ToggleButton,
        OptionalData
    }
}
