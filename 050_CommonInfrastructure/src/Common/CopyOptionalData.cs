/*
 * Makes independent copies of the loosely typed optional data that a setting may carry. The copy
 * strategy is chosen from the OptionalDataTypes tag, not from the object's runtime type. Lists are
 * rebuilt so that the copy can be edited without touching the source, and image data and unlisted
 * kinds yield null. A second method copies the companion info string, which is kept only for the
 * NamedString kind.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Копирует дополнительную информацию, если она есть.
    /// </summary>
    public static class CopyOptionalData
    {
        /// <summary>
        /// Скопировать опциональные настройки, если есть.
        /// </summary>
        public static object Copy(object optionalData, OptionalDataTypes optionalDataType)
        {
            switch (optionalDataType)
            {
                case OptionalDataTypes.ArrayReal:
                    {
                        // Returns a new list holding the same floats; if the object is not a
                        // List<float>, the as-cast gives null and null is returned.
                        return (optionalData as List<float>)?.ToList();
                    }
                case OptionalDataTypes.String:
                case OptionalDataTypes.NamedString:
                    // Any value that is not a string, null included, becomes an empty string
                    // rather than null.
                    return optionalData is string ? string.Copy(optionalData as string) : string.Empty;
                case OptionalDataTypes.ArrayParameter:
                    {
                        var sourceOptionalData =
                            optionalData as List<System.Tuple<string, Dictionary<string, float>>>;
                        var listOptionalData = new List<System.Tuple<string, Dictionary<string, float>>>();
                        foreach (var tuple in sourceOptionalData)
                        {
                            // Each inner dictionary is rebuilt as well, so editing a copied
                            // dictionary leaves the source unchanged; the string keys and float
                            // values are immutable and need no copy.
                            var dictionary = tuple.Item2.ToDictionary(x => x.Key, x => x.Value);

                            var optionalTuple = new System.Tuple<string, Dictionary<string, float>>(tuple.Item1, dictionary);
                            listOptionalData.Add(optionalTuple);
                        }

                        return listOptionalData;
                    }
                case OptionalDataTypes.Image:
                    {
                        // Image data is not copied, so callers get null, just as for the kinds
                        // that fall to the default case.
                        return null;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Скопировать опциональную информацию о настройке в настройке, если есть.
        /// </summary>
        /// <param name="optionalDataInfo">Информация о настройке в настройке.</param>
        /// <param name="optionalDataType">Тип опциональных данных.</param>
        /// <returns>Копия информации о настройке в настройке.</returns>
        public static string CopyOptionalDataInfo(string optionalDataInfo, OptionalDataTypes optionalDataType)
        {
            if (optionalDataType == OptionalDataTypes.NamedString)
            {
                return string.IsNullOrEmpty(optionalDataInfo) 
                    ? string.Empty 
                    : string.Copy(optionalDataInfo);
            }

            // Only NamedString carries this info, so every other kind returns null, while a null
            // or empty input for NamedString returns an empty string.
            return null;
        }
    }
}
