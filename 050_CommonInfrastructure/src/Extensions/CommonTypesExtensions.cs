using System;

namespace Common.Infrastructure.Extensions
{
    public static class CommonTypesExtensions
    {
        /// <summary>
        /// Checks if the source object is not null and throws an exception otherwise.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="source">Source object for evaluation.</param>
        /// <param name="name">Checking object name.</param>
        /// <exception cref="ArgumentNullException">If object is null.</exception>
        public static void VerifyNotNull<T>(this T source, string name) where T : class
        {
            // Same check as OrThrowIfNull but returns nothing, for use where the value is not
            // assigned.
            if (source == null) throw new ArgumentNullException(name);
        }

        /// <summary>
        /// Returns the argument so a null check and an assignment fit in one expression.
        /// </summary>
        public static T OrThrowIfNull<T>(this T argument, string name) where T : class
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }

            return argument;
        }

        public static bool EqualsIgnoreCase(this string source, string value)
        {
            return string.Equals(source, value, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
