namespace Common.OverwriteDialog.Enums
{
    /// <summary>
    /// The answer to "the file exists". The "always" answers come last, so a value at or above
    /// AlwaysOverwrite means the question is not asked again.
    /// </summary>
    public enum FileOverwriteEnum
    {
        Ask,
        Overwrite,
        KeepBoth,
        Skip,
        AlwaysOverwrite,
        KeepBothAlways,
        SkipAll
    }
}
