namespace Common.Core.Models.History
{
    public class FiltersGroupParserModel
    {
    }
}
