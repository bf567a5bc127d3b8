/*
 * Writes a file named photo.jpg and a text file into a test folder, then checks that image support
 * is decided by extension and by the file existing, and that a folder scan returns only the
 * supported file.
 */
using System.IO;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using Xunit;

namespace Sydalin4.Tests.Files
{
    public class ImageFileTypesTests
    {
        [Fact]
        public void FilesAreRecognisedByTheirExtension()
        {
            TestEnvironment.EnsureInitialized();
            var folder = Path.Combine(TestEnvironment.AppDataFolder, "images");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "photo.jpg"), "x");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "x");

            // The raw check takes an upper-case extension without its dot; ".jpg" is not raw.
            Assert.True(ImageFileTypes.IsRawExtension("CR2"));
            Assert.False(ImageFileTypes.IsRawExtension(".jpg"));
            Assert.Contains(".jpg", ImageFileTypes.GetExtensions(ImageFileTypeEnum.JPEG));
            Assert.True(ImageFileTypes.IsFileSupported(new FileInfo(Path.Combine(folder, "photo.jpg"))));
            Assert.False(ImageFileTypes.IsFileSupported(new FileInfo(Path.Combine(folder, "notes.txt"))));
            // The right extension is not enough when the file does not exist.
            Assert.False(ImageFileTypes.IsFileSupported(new FileInfo(Path.Combine(folder, "missing.jpg"))));
            // The scan returns full paths, and notes.txt is left out.
            Assert.Equal(new[] { Path.Combine(folder, "photo.jpg") }, ImageFileTypes.GetCorrectImagePaths(folder));
        }
    }
}
