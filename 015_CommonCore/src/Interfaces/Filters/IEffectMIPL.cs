namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Where an effect parameter lives in the engine and the value to send it.
    /// </summary>
    public interface IEffectMIPL
    {
        uint FilterID { get; }

        uint EffectID { get; }

        string EffectName { get; }

        string ParamName { get; }

        object OptionalData { get; }

        float GetValue();
    }
}
