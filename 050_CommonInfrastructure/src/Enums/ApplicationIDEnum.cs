/*
 * Application identifiers with explicit values 0 to 9. None is 0, the default for an unset field.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationIDEnum
    {
        None = 0,
        Aurora2018 = 1,
        Sydalin3 = 2,
        SydalinFlex = 3,
        Sydalin4 = 4,
        AdobePs = 5,
        WorkspaceEditor = 6,
        BellerioAurora = 7,
        SydalinBusiness = 8,
        SydalinPhotoshopPlugin = 9,
    }
}
