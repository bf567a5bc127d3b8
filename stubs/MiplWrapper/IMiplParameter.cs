// Stand-in for the native image engine's effect parameter description.
namespace MiplWrapper
{
    public interface IMiplParameter
    {
        string GetName();

        float GetDefaultValue();

        float GetMinValue();

        float GetMaxValue();

        bool IsHidden();

        object GetOptionalData();
    }
}
