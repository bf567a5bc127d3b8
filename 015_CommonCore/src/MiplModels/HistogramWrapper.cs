namespace Common.Core.MiplModels
{
    public class HistogramWrapper
    {
    }
}
