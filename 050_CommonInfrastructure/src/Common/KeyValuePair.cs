/*
 * Extension on any value that builds a KeyValuePair using it as the key, letting key.Create(value)
 * infer both type arguments.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Common
{
    public static class KeyValuePair
    {
        public static KeyValuePair<TKey, TValue> Create<TKey, TValue>(this TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }
    }
}
