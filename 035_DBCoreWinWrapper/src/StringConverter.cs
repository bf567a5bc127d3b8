/*
 * Declares StringConverter as a public class with no members.
 */
namespace DBCoreWinWrapper
{
    public class StringConverter
    {
    }
}
