namespace Common.Files.Constants
{
    /// <summary>
    /// The captions of the file dialogs' type filters.
    /// </summary>
    public static class OpenFileDialogConsts
    {
        public const string AllSupportExtensionsText = "All supported files";

        public const string ImageDocumentExtensionText = "Sydalin document";
    }
}
