/*
 * Checks that a catalog file written through DBReactorWrapper keeps its images, ratings and
 * colours after the reactor is disposed and a second reactor opens the same file. The first
 * reactor adds three paths with one image each and sets a rating and a colour on two of the
 * images. The second reactor counts the images, finds the first image by its path and finds the
 * third image by its rating. xUnit makes one instance per test, so the constructor gives each test
 * an empty temp folder and Dispose deletes it with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DBCoreWinWrapper;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    public class DBCoreWrapperTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits) gives each instance a folder name of its own under
        /// the temp path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DBCoreWrapperTests-" + Guid.NewGuid().ToString("N"));

        public DBCoreWrapperTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ImagesAndTheirRatingAndColourOutliveTheReactor()
        {
            string catalogPath = Path.Combine(_folder, "Sydalin Catalog.sydalin");
            string[] files = { @"C:\Photos\beach.jpg", @"C:\Photos\forest.jpg", @"D:\Trips\city.jpg" };

            using (DBReactorWrapper reactor = new DBReactorWrapper(catalogPath, 4))
            {
                List<IDBImageWrapper> images = new List<IDBImageWrapper>();
                foreach (string file in files)
                {
                    // AddPath gives the path record, and the image is added under that record's
                    // Id.
                    images.Add(reactor.AddImage(reactor.AddPath(file).Id));
                }
                images[0].UserAttributes.SetValue(new RatingAttributeValue(4));
                images[0].UserAttributes.SetValue(new ColorAttributeValue(2));
                images[2].UserAttributes.SetValue(new RatingAttributeValue(1));

                Assert.Equal(4, images[0].UserAttributes.Rating);
                Assert.Equal(2, images[0].UserAttributes.Color);
                // The second image never had a rating set, and it reads 0.
                Assert.Equal(0, images[1].UserAttributes.Rating);
                Assert.Equal(1, images[2].UserAttributes.Rating);
            }

            Assert.True(File.Exists(catalogPath));
            using (DBReactorWrapper reactor = new DBReactorWrapper(catalogPath, 4))
            {
                Assert.Equal(3, reactor.SelectImages(reactor.CreateImageSelectQuery()).Count);

                // This path is already stored, and the asserts below expect AddPath to give back
                // its record, with the Id the image was saved under.
                DBPathWrapper beach = reactor.AddPath(files[0]);
                Assert.Equal(files[0], beach.Path.WinPath);
                IList<IDBImageWrapper> found = reactor.SelectImages(reactor.CreateImageSelectQuery().Path(beach));
                Assert.Single(found);
                Assert.Equal(beach.Id, found[0].PathId);
                Assert.Equal(4, found[0].UserAttributes.Rating);
                Assert.Equal(2, found[0].UserAttributes.Color);

                // Only the third image was given rating 1, so exactly one hit is expected, matched
                // through its path's Id.
                IList<IDBImageWrapper> rated = reactor.SelectImages(reactor.CreateImageSelectQuery().Rating(1));
                Assert.Single(rated);
                Assert.Equal(reactor.AddPath(files[2]).Id, rated[0].PathId);
            }
        }
    }
}
