/*
 * Adds a typed current value, a default value and a change event to an effect; UpdateValue saves
 * to history unless told otherwise.
 */
using System;
using Common.Core.Interfaces.Filters;

namespace Common.Filters.Interfaces
{
    public interface IValueEffectModel<T> : IEffectModel
    {
        event Action ValueChanged;
        T Value { get; }

        void UpdateValue(T value, bool saveToHistory = true);

        T DefaultValue { get; }
    }
}
