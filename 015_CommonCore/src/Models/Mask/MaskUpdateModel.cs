namespace Common.Core.Models.Mask
{
    public class MaskUpdateModel
    {
    }
}
