/*
 * Carries the title, caption, keywords and target album that SmugMugShareModel sends with one
 * image upload.
 */
namespace Common.TabMenu.DataModels
{
    public class SmugMugUploadParameters
    {
        public string ImageTitle { get; set; }

        public string ImageCaption { get; set; }

        public string ImageKeywords { get; set; }

        public SmugMugAlbum SmugMugAlbum { get; set; }
    }
}
