namespace Common.Web.Constants
{
    public static class SpecialConsts
    {
        /// <summary>
        /// The salt of the stored licence's encryption and of the hardware id's hash.
        /// </summary>
        public const string MD5HashKey = "Sydalin4-UserData-7c1e2f";
    }
}
