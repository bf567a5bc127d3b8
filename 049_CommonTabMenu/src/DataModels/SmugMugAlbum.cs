/*
 * Wraps a SmugMug album so that list controls display its name, or null text when the album is
 * null.
 */
using SmugMug.NET;

namespace Common.TabMenu.DataModels
{
    public class SmugMugAlbum
    {
        public SmugMugAlbum(Album album)
        {
            Album = album;
        }

        public Album Album { get; private set; }

        public override string ToString()
        {
            return Album?.Name;
        }
    }
}
