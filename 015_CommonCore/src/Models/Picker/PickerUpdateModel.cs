namespace Common.Core.Models.Picker
{
    public class PickerUpdateModel
    {
    }
}
