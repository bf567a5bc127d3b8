using Common.Web.Enums;

namespace Common.Web.DataModels
{
    /// <summary>
    /// A server's answer: the result, and for the device limit the number of devices allowed.
    /// </summary>
    public class ResponseData
    {
        public ResponseData(SerialValidationResultEnum result, int maxDevicesCount = 0)
        {
            Result = result;
            MaxDevicesCount = maxDevicesCount;
        }

        public SerialValidationResultEnum Result { get; }

        public int MaxDevicesCount { get; }
    }
}
