/*
 * A key and value pair for ILogPayload, both set once through the constructor and read-only
 * afterwards.
 */
using MiplWrapper;

namespace Common.Core.Models
{
    public class LogPayload : ILogPayload
    {
        public LogPayload(string key, string value)
        {
            Key = key;
            Value = value;
        }
        public string Value { get; }
        public string Key { get; }
    }
}
