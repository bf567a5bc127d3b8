/*
 * Preset group ids numbered explicitly from 1 to 20, so 0 names no group. All, User and Favorite
 * match the values in GroupPresets, and More is 4 here just as GroupPresets reaches 4 implicitly
 * after Favorite.
 */
namespace Common.Infrastructure.Enums
{
    public enum SydalinGroupPresets
    {
        All = 1,
        User = 2,
        Favorite = 3,
        More = 4,
        Essentials = 5,
        Dramatic = 6,       
        Landscape = 7,
        Portrait = 8,
        Street = 9,
        Travel = 10,
        Aerial = 11,
        AccentAI = 12,
        Corporate = 13,
        AnalogStyle = 14,
        Lifestyle = 15,
        BWBasic = 16,
        Professional = 17,
        Creative = 18,
        BWFilmEmulation = 19,
        Analog = 20
    }
}
