namespace Common.Core.Models.Export
{
    public class ExportExtraFilterModel
    {
    }
}
