namespace Common.Core.Native
{
    public static class NativeMethods
    {
    }
}
