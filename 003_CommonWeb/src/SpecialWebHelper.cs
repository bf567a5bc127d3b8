/*
 * Builds the form body with GetLicenseRequestData or GetTrialRequestData, posts it through
 * PostAsync, and reads the JSON with ReadResult into a result plus a count. A failure anywhere on
 * the way (network, status or JSON) ends as ServerError or false rather than an exception to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.DataModels;
using Common.Web.Enums;
using Common.Web.Helpers;
using Newtonsoft.Json.Linq;

namespace Common.Web
{
    /// <summary>
    /// The HTTP side of the licence, trial and statistics calls. Requests are form-encoded POSTs;
    /// the servers answer with JSON: "result" (a SerialValidationResultEnum name), and "days" for
    /// the trial or "max_devices" for the device limit.
    /// </summary>
    public static class SpecialWebHelper
    {
        /// <summary>
        /// All calls share this one client. Its 15-second timeout covers every GET and POST, and a
        /// timeout arrives as an exception that the catches below turn into false or null.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// True when the server behind the address answers at all, whatever the status.
        /// </summary>
        public static async Task<bool> IsOnlineAsync(string url)
        {
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, so no body is
                // downloaded before the response is disposed.
                using (var response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // An unreachable host, a refused connection, a timeout and a malformed address all
                // end here.
                return false;
            }
        }

        public static string BuildRequestData(Dictionary<string, string> data)
        {
            // Keys and values are percent-escaped, and a null value becomes an empty field:
            // {"code":"A B","app":null} gives "code=A%20B&app=".
            return string.Join("&", data.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty)));
        }

        public static string GetLicenseRequestData(UserData userData, string appName)
        {
            // The hardware id is made with the generator stored in the licence, so the id matches
            // the method the licence was made with.
            return BuildRequestData(new Dictionary<string, string>
            {
                { "email", userData.Email },
                { "code", userData.ActivationCode },
                { "hwid", HardwareHelper.GetHID(userData.HardwareInfoGenerator) },
                { "app", appName }
            });
        }

        public static string GetTrialRequestData(string appName, IHardwareIDGenerator hwIdGenerationMethod)
        {
            // The generator comes from the caller, not from stored UserData.
            return BuildRequestData(new Dictionary<string, string>
            {
                { "hwid", HardwareHelper.GetHID(hwIdGenerationMethod) },
                { "app", appName }
            });
        }

        public static async Task<ResponseData> GetServerResultAsync(string url, string data)
        {
            var answer = await PostAsync(url, data).ConfigureAwait(false);
            // Null stands for an unreachable server, a failed status and an unreadable body alike,
            // so these cases cannot be told apart here.
            if (answer == null)
            {
                return new ResponseData(SerialValidationResultEnum.ServerError);
            }

            // A missing "max_devices" gives 0. The answer
            // {"result":"ReachedDeviceLimit","max_devices":3} gives ReachedDeviceLimit with 3.
            return new ResponseData(ReadResult(answer), (int?)answer["max_devices"] ?? 0);
        }

        public static async Task<(SerialValidationResultEnum, int)> GetTrialServerResultAsync(string url, string data)
        {
            var answer = await PostAsync(url, data).ConfigureAwait(false);
            if (answer == null)
            {
                return (SerialValidationResultEnum.ServerError, 0);
            }

            // The answer {"result":"OK","days":14} gives (OK, 14), and an answer with no "days"
            // gives a count of 0.
            return (ReadResult(answer), (int?)answer["days"] ?? 0);
        }

        /// <summary>
        /// The answer's JSON, or null where the server could not be reached or did not answer
        /// with success and JSON.
        /// </summary>
        private static async Task<JObject> PostAsync(string url, string data)
        {
            try
            {
                // The data is sent as it is, so it must already be encoded, as BuildRequestData
                // does.
                var content = new StringContent(data, Encoding.UTF8, "application/x-www-form-urlencoded");
                using (var response = await Client.PostAsync(url, content).ConfigureAwait(false))
                {
                    // A 404 or 500 is treated like no answer, and its body is not read.
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }

                    // JObject.Parse throws on text that is not a JSON object, and the catch below
                    // takes it.
                    return JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                return null;
            }
        }

        private static SerialValidationResultEnum ReadResult(JObject answer)
        {
            // The text must match a member name exactly, case included. A missing "result" or an
            // unknown name falls back to ServerError.
            return Enum.TryParse((string)answer["result"], out SerialValidationResultEnum result)
                ? result
                : SerialValidationResultEnum.ServerError;
        }
    }
}
