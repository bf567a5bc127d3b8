/*
 * Holds a value and a list of key/value log payloads behind IResult<T>. Every mutator returns
 * this, so calls can be chained, and the payload list is created on first use.
 */
using System.Collections.Generic;
using System.Linq;
using MiplWrapper;

namespace Common.Core.Models
{
    public class Result<T> : IResult<T>
    {
        private T _data;
        private List<ILogPayload> _payloads;

        public IResult<T> AddPayload(string key, string value)
        {
            GetPayloads().Add(new LogPayload(key, value));
            return this;
        }

        public IResult<T> AddPayload<U>(string key, U value)
        {
            // A null value is stored as a null string.
            var logValue = value?.ToString();
            GetPayloads().Add(new LogPayload(key, logValue));
            return this;
        }

        public IResult<T> AddPayload(ILogPayload payload)
        {
            GetPayloads().Add(payload);
            return this;
        }

        public IResult<T> AddPayload(IEnumerable<ILogPayload> payload)
        {
            GetPayloads().AddRange(payload);
            return this;
        }

        public T GetData()
        {
            return _data;
        }

        public IEnumerable<ILogPayload> GetPayload()
        {
            return GetPayloads();
        }

        public string Report()
        {
            // Example: payloads a=1 and b=2 give "a: 1,b: 2"; with no payloads the result is an
            // empty string.
            return string.Join(",", GetPayloads().Select(i => i.Key + ": " + i.Value));
        }

        public IResult<T> SetResult(T data)
        {
            _data = data;
            return this;
        }

        /// <summary>
        /// A null result changes nothing. Otherwise its data replaces the current data, and its
        /// payloads are appended to the existing ones.
        /// </summary>
        public IResult<T> SetResult(IResult<T> result)
        {
            if (result != null)
            {
                _data = result.GetData();
                AddPayload(result.GetPayload());
            }
            return this;
        }

        private List<ILogPayload> GetPayloads()
        {
            return _payloads ?? (_payloads = new List<ILogPayload>());
        }
    }
}
