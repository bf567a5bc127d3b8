// Stand-in for SmugMug.NET's ISmugMugAPI and SmugMugAPI: the SmugMug web API. The service cannot be
// reached from here, so every call fails.
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace SmugMug.NET
{
    public interface ISmugMugAPI
    {
        Task<User> GetAuthenticatedUser();

        Task<List<Album>> GetAlbums(User user, int maxAlbumCount);

        Task<ImagePostResponse> UploadImage(Album album, string filePath, Dictionary<string, string> extraHeaders);
    }

    public class SmugMugAPI : ISmugMugAPI
    {
        /// <summary>
        /// The login type and credentials are ignored here; the real client keeps them to sign its
        /// requests.
        /// </summary>
        public SmugMugAPI(LoginType loginType, OAuthCredentials credentials)
        {
        }

        public Task<User> GetAuthenticatedUser()
        {
            return Unreachable<User>();
        }

        public Task<List<Album>> GetAlbums(User user, int maxAlbumCount)
        {
            return Unreachable<List<Album>>();
        }

        public Task<ImagePostResponse> UploadImage(Album album, string filePath, Dictionary<string, string> extraHeaders)
        {
            return Unreachable<ImagePostResponse>();
        }

        private static Task<T> Unreachable<T>()
        {
            var failure = new TaskCompletionSource<T>();
            failure.SetException(new WebException("SmugMug cannot be reached.", WebExceptionStatus.ConnectFailure));
            return failure.Task;
        }
    }
}
