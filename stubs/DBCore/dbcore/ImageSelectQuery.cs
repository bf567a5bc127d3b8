// Stand-in for the native catalog database (DBCore): the image query behind a DBImgSelectQuery.
// Each condition narrows the images left by the ones before it; Execute runs them over the
// catalog's images in id order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace dbcore
{
    internal class ImageSelectQuery
    {
        private readonly Catalog _catalog;
        private readonly List<Func<List<ImageRecord>, List<ImageRecord>>> _conditions = new List<Func<List<ImageRecord>, List<ImageRecord>>>();
        private List<ImageRecord> _results = new List<ImageRecord>();

        public ImageSelectQuery(Catalog catalog)
        {
            _catalog = catalog;
        }

        public Catalog Catalog
        {
            get { return _catalog; }
        }

        public void Keep(Func<ImageRecord, bool> condition)
        {
            _conditions.Add(images => images.Where(condition).ToList());
        }

        /// <summary>
        /// Keeps the images whose attribute row meets the clause, the rows of the images left so far
        /// being the ones a least or greatest value is taken over.
        /// </summary>
        public void Join(Clause clause, Func<ImageRecord, AttributeRecord> rowOf)
        {
            _conditions.Add(images =>
            {
                List<AttributeRecord> rows = images.Select(rowOf).ToList();
                return images.Where((image, index) => clause.Matches(rows[index], rows)).ToList();
            });
        }

        public int Execute()
        {
            List<ImageRecord> images = _catalog.Images.Values.OrderBy(image => image.Id).ToList();
            foreach (Func<List<ImageRecord>, List<ImageRecord>> condition in _conditions)
            {
                images = condition(images);
            }
            _results = images;
            return _results.Count;
        }

        public ImageRecord GetResult(int index)
        {
            return _results[index];
        }
    }
}
