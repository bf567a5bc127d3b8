/*
 * Pairs a CrashType with a string value, to be attached to a crash report as an extra.
 */
using System.Collections.Generic;
using Common.Infrastructure.Common.Extensions;

namespace Common.Infrastructure.Common.CrashLogging
{
    public class ExceptionTag
    {
        public CrashType Key { get; private set; }

        public object Value { get; private set; }

        public ExceptionTag(CrashType key, string value)
        {
            Key = key;
            Value = value;
        }

        public KeyValuePair<string, object> ToKeyValuePair()
        {
            // The key is the text GetDescription gives for the CrashType, not its enum name.
            return new KeyValuePair<string, object>(Key.GetDescription(), Value);
        }
    }
}
