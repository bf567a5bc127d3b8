namespace Common.Web.Enums
{
    /// <summary>
    /// The licence, trial and statistics servers' answer to a request.
    /// </summary>
    public enum SerialValidationResultEnum
    {
        OK,
        ValidRetailDemo,
        InvalidData,
        NotAuthentic,
        ReachedDeviceLimit,
        NoInternetConnection,
        ServerError
    }
}
