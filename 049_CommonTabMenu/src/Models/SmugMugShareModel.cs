/*
 * Shares the current image to SmugMug. It exports the image as a JPEG into the temp folder, signs
 * the user in through OAuth 1.0a with DotNetOpenAuth, loads their albums and uploads the JPEG with
 * optional title, caption and keyword headers. The view is driven through the public Action
 * callbacks, and blocking progress is published on the Prism event aggregator. Calls must run in
 * order: ShareImageAsync sets the temp file and, without a session, hands an authorization URL to
 * StartAuth. The browser's callback URL must then reach ProcessAuthResponseAsync on the same
 * instance, and UploadImageAsync comes last.
 */
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.TabMenu.DataModels;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;
using DotNetOpenAuth.OAuth.Messages;
using Prism.Events;
using SmugMug.NET;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Common.TabMenu.Models
{
    public class SmugMugShareModel
    {
        private IImageDocument _document;
        private readonly IEventAggregator _eventAggregator;

        // Smugmug parameters
        private DesktopConsumer _desktopConsumer;
        /// <summary>
        /// _authCredentials, _smugMugUser and _smugMugAPI together form the signed-in session.
        /// ShareImageAsync skips authorization only when all three are set, and LogOut clears them.
        /// </summary>
        private OAuthCredentials _authCredentials;
        private User _smugMugUser;
        private ISmugMugAPI _smugMugAPI;
        /// <summary>
        /// Holds the request token written by GenerateAuthUrl. ProcessAuthResponseAsync exchanges
        /// it, with the verifier, for an access token, and only the latest authorization URL's
        /// token is kept.
        /// </summary>
        private string _requestToken;
        /// <summary>
        /// Holds the album list from the last successful fetch, which is passed to UpdateAlbums.
        /// </summary>
        private List<Album> _smugMugAlbums;
        private const string SmugMugRequestUrl = "https://api.smugmug.com/services/oauth/1.0a/getRequestToken";
        private const string SmugMugAuthorizeUrl = "https://api.smugmug.com/services/oauth/1.0a/authorize";
        private const string SmugMugAccessUrl = "https://api.smugmug.com/services/oauth/1.0a/getAccessToken";
        private const string ConsumerKey = "YOUR_SMUGMUG_CONSUMER_KEY";
        private const string ConsumerSecret = "YOUR_SMUGMUG_CONSUMER_SECRET";

        /// <summary>
        /// Points to the JPEG written by the latest ShareImageAsync. UploadImageAsync sends this
        /// file, so an upload always uses the last exported image.
        /// </summary>
        private string _tempFilePath;

        public Action<string> StartAuth { get; set; }

        public Action<string> AuthComplete { get; set; }

        /// <summary>
        /// Receives true after an album loading error, and false when the session and albums are
        /// ready.
        /// </summary>
        public Action<bool> ShowImageUploadForm { get; set; }

        public Action<List<Album>> UpdateAlbums { get; set; }

        /// <summary>
        /// Receives a translated status line for export, authorization and upload errors, and for a
        /// finished upload.
        /// </summary>
        public Action<string> UploadFinished { get; set; }

        public SmugMugShareModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Returns false when no temp path can be made or the export fails. It returns true both
        /// when authorization has just started and when the albums are shown, so true does not mean
        /// the image was uploaded.
        /// </summary>
        public async Task<bool> ShareImageAsync(IImageDocument document, IExportInformationProvider provider)
        {
            _document = document;
            // The temp file name comes from the document when one is given, and otherwise from the
            // provider's export file name.
            _tempFilePath = document != null ? GetTempAttachmentPath(document.Name) : GetTempAttachmentPath(provider.ExportFileName);

            if (string.IsNullOrEmpty(_tempFilePath))
            {
                return false;
            }

            var saveResult = await ShareImageJpgAsync(document, provider);

            if (!saveResult)
            {
                return false;
            }

            if (_smugMugAPI == null || _smugMugUser == null || _authCredentials == null)
            {
                // The flow continues in ProcessAuthResponseAsync once the browser reaches the
                // callback.
                StartAuth?.Invoke(GenerateAuthUrl());
                return true;
            }
            else
            {
                // Albums are fetched again on every share, so the list reflects the account as it
                // is now.
                var updateResult = await UpdateAlbumsAsync();

                if (!updateResult)
                {
                    UploadFinished?.Invoke(TranslatorExtension.Translate("Albums list loading error!"));
                    ShowImageUploadForm?.Invoke(true);
                    return false;
                }

                AuthComplete?.Invoke(_smugMugUser.Name);
                UpdateAlbums?.Invoke(_smugMugAlbums);
                ShowImageUploadForm?.Invoke(false);
                return true;
            }
        }

        /// <summary>
        /// Builds export parameters from either the open document or the provider, preferring the
        /// document. With both null, nothing is exported and false comes back.
        /// </summary>
        private async Task<bool> ShareImageJpgAsync(IImageDocument document, IExportInformationProvider provider)
        {
            bool exportResult = false;

            if (document != null)
            {
                // The default settings are sized to the current image, then forced to JPEG at the
                // temp path. This way the file matches its .jpg name whatever format the settings
                // hold.
                var parameters =
                    ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters,
                        document.ImageStorage.ImageInfo.CurrentImageSize);
                parameters.FlipRotateInfo = document.FlipRotateImageManager.FlipRotateInfo;
                parameters.FileFormat = Infrastructure.DataModels.Export.Enums.FileFormats.JPEG;
                parameters.ExportFilePath = _tempFilePath;

                exportResult = await SaveImageJpgAsync(document, parameters, document.LayersManager,
                    document.ExportManager);
            }
            else if (provider != null)
            {
                var parameters = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters,
                    new System.Drawing.Size(provider.OriginalImageWidth, provider.OriginalImageHeight));
                parameters.FlipRotateInfo = provider.FlipRotateInfo;
                parameters.FileFormat = Infrastructure.DataModels.Export.Enums.FileFormats.JPEG;
                parameters.ExportFilePath = _tempFilePath;
                var layersManager = provider.GetLayersManager();
                var exportManager = provider.GetExportManager();

                exportResult = await SaveImageJpgAsync(provider.Document, parameters, layersManager, exportManager);
            }

            return exportResult;
        }

        /// <summary>
        /// Wraps the export in blocking progress. Success publishes ExportFinished through
        /// HideProgress, while an exception is logged, reported through UploadFinished and turned
        /// into false.
        /// </summary>
        private async Task<bool> SaveImageJpgAsync(IImageDocument document, ExportParameters parameters,
            ICommonLayersManager layersManager, IExportManager exportManager)
        {
            try
            {
                ShowProgress(TranslatorExtension.Translate("Exporting image..."));
                var imageExporter = new Core.Models.Export.ImageExporter();
                // This token is never cancelled, so the export runs to completion or failure.
                await imageExporter.Export(parameters, new CancellationToken(), layersManager,
                    exportManager,
                    document);
                HideProgress(true);

                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                HideProgress(false);
                UploadFinished?.Invoke(TranslatorExtension.Translate("Image exporting error!"));
            }

            return false;
        }

        /// <summary>
        /// Replaces the cached album list on success. On any exception the old list stays and false
        /// is returned.
        /// </summary>
        private async Task<bool> UpdateAlbumsAsync()
        {
            try
            {
                _smugMugAlbums = await _smugMugAPI.GetAlbums(_smugMugUser, Int32.MaxValue);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }
        }

        /// <summary>
        /// This method is async void, so callers cannot await it, and every outcome is reported
        /// only through UploadFinished and the progress events. It needs a signed-in session and a
        /// selected album.
        /// </summary>
        public async void UploadImageAsync(SmugMugUploadParameters uploadParams)
        {
            try
            {
                ShowProgress(TranslatorExtension.Translate("Uploading image..."));
                await UploadImageToServerAsync(uploadParams);
                HideProgress(true);
                UploadFinished?.Invoke(TranslatorExtension.Translate("Image uploading complete!"));
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                HideProgress(false);
                UploadFinished?.Invoke(TranslatorExtension.Translate("Image uploading error!"));
            }
        }

        /// <summary>
        /// Adds a SmugMug header only for non-empty fields. For example, a title "Sunset" with an
        /// empty caption and empty keywords sends just X-Smug-Title.
        /// </summary>
        private Task<ImagePostResponse> UploadImageToServerAsync(SmugMugUploadParameters uploadParams)
        {
            var extraHeaders = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(uploadParams.ImageTitle))
            {
                extraHeaders.Add("X-Smug-Title", uploadParams.ImageTitle);
            }

            if (!string.IsNullOrEmpty(uploadParams.ImageCaption))
            {
                extraHeaders.Add("X-Smug-Caption", uploadParams.ImageCaption);
            }

            if (!string.IsNullOrEmpty(uploadParams.ImageKeywords))
            {
                extraHeaders.Add("X-Smug-Keywords", uploadParams.ImageKeywords);
            }

            return _smugMugAPI.UploadImage(uploadParams.SmugMugAlbum.Album, _tempFilePath, extraHeaders);
        }

        private void ShowProgress(string message)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new BlockingProgressInfo(message));
            // This call is skipped when there is no current WPF application.
            Application.Current?.Dispatcher.Invoke(() => { });

        }

        /// <summary>
        /// Only a finished export or upload reports the export as done.
        /// </summary>
        private void HideProgress(bool isSuccess)
        {
            // Published on success and failure alike, so the progress overlay closes either way.
            _eventAggregator.GetEvent<HideProgress>().Publish();
            if (isSuccess)
            {
                _eventAggregator.GetEvent<ExportFinished>().Publish(ExportResultEnum.Ok);
            }
        }

        /// <summary>
        /// Drops the session and consumer, then starts a fresh authorization at once, so signing
        /// out leads straight to a new sign-in prompt. A failure to get the request token is
        /// reported as an authorization error.
        /// </summary>
        public void LogOut()
        {
            _smugMugAPI = null;
            _smugMugUser = null;
            _authCredentials = null;
            _desktopConsumer = null;

            try
            {
                StartAuth?.Invoke(GenerateAuthUrl());
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                UploadFinished?.Invoke(TranslatorExtension.Translate("Authorization error!"));
            }
        }

        /// <summary>
        /// Takes the URL the browser was redirected to and does nothing if it carries no verifier.
        /// Otherwise it trades the stored request token and verifier for access credentials, builds
        /// the API client, loads the user and albums, and updates the view. It relies on
        /// GenerateAuthUrl having run on this instance.
        /// </summary>
        public async void ProcessAuthResponseAsync(string response)
        {
            try
            {
                var verifier = GetVerifier(response);

                if (!string.IsNullOrEmpty(verifier))
                {
                    _authCredentials = GenerateOAuthAccessToken(_desktopConsumer, _requestToken, verifier);
                    _smugMugAPI = new SmugMugAPI(LoginType.OAuth, _authCredentials);
                    _smugMugUser = await _smugMugAPI.GetAuthenticatedUser();
                    _smugMugAlbums = await _smugMugAPI.GetAlbums(_smugMugUser, Int32.MaxValue);
                    AuthComplete?.Invoke(_smugMugUser.Name);
                    UpdateAlbums?.Invoke(_smugMugAlbums);
                    ShowImageUploadForm?.Invoke(false);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                UploadFinished?.Invoke(TranslatorExtension.Translate("Authorization error!"));
            }
        }

        private string GetVerifier(string response)
        {
            // For "...callback?oauth_token=abc&oauth_verifier=123", the part after the last '?'
            // splits into "oauth_token=abc" and "oauth_verifier=123", which gives "123". Without a
            // verifier the result is an empty string.
            foreach (var s in response.Split('?').Last().Split('&'))
            {
                var param = s.Split('=');
                switch (param[0])
                {
                    case "oauth_verifier":
                        return param[1];
                }
            }

            return string.Empty;
        }

        private string GenerateAuthUrl()
        {
            // Creating a new consumer each time discards any earlier request token.
            _desktopConsumer = CreateConsumer(ConsumerKey, ConsumerSecret);

            var extraParameters = new Dictionary<string, string>() { { "Access", "Full" }, { "Permissions", "Modify" } };
            // RequestUserAuthorization fetches a request token, stores it in _requestToken through
            // the out parameter and returns the URL the user must visit. The extra parameters ask
            // for full access with modify permission.
            return _desktopConsumer.RequestUserAuthorization(extraParameters, null, out _requestToken).AbsoluteUri;
        }

        /// <summary>
        /// Describes SmugMug's OAuth 1.0a request, authorize and access endpoints, each reached
        /// with GET and an Authorization header. It accepts plaintext or HMAC-SHA1 signing.
        /// </summary>
        private DesktopConsumer CreateConsumer(string consumerKey, string consumerSecret)
        {
            var tokenManager = new InMemoryTokenManager(consumerKey, consumerSecret);

            var serviceDescription = new ServiceProviderDescription
            {
                ProtocolVersion = ProtocolVersion.V10a,
                AccessTokenEndpoint = new MessageReceivingEndpoint(SmugMugAccessUrl, HttpDeliveryMethods.GetRequest | HttpDeliveryMethods.AuthorizationHeaderRequest),
                RequestTokenEndpoint = new MessageReceivingEndpoint(SmugMugRequestUrl, HttpDeliveryMethods.GetRequest | HttpDeliveryMethods.AuthorizationHeaderRequest),
                UserAuthorizationEndpoint = new MessageReceivingEndpoint(SmugMugAuthorizeUrl, HttpDeliveryMethods.GetRequest | HttpDeliveryMethods.AuthorizationHeaderRequest),
                TamperProtectionElements = new ITamperProtectionChannelBindingElement[]
                {
                    new PlaintextSigningBindingElement(),
                    new HmacSha1SigningBindingElement()
                }
            };

            return new DesktopConsumer(serviceDescription, tokenManager);
        }

        /// <summary>
        /// Returns null when the verifier is empty or no consumer exists. Otherwise it reads the
        /// access-token response through its token and secret interfaces and combines them with the
        /// consumer key and secret.
        /// </summary>
        private OAuthCredentials GenerateOAuthAccessToken(DesktopConsumer consumer, string requestToken, string verifier)
        {
            if (string.IsNullOrEmpty(verifier) || consumer == null)
            {
                return null;
            }

            IDirectedProtocolMessage response = consumer.ProcessUserAuthorization(requestToken, verifier);
            var accessToken = ((ITokenContainingMessage)response).Token;
            var accessTokenSecret = ((ITokenSecretContainingMessage)response).TokenSecret;
            return new OAuthCredentials(ConsumerKey, ConsumerSecret, accessToken, accessTokenSecret);
        }

        /// <summary>
        /// For "photo.png" this returns "photo.jpg" in the user's temp folder, after deleting any
        /// file already at that path. An empty name or an unwritable temp folder gives null.
        /// </summary>
        private string GetTempAttachmentPath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            string tempPath = Path.GetTempPath();

            if (!Files.Helpers.FileSystemHelper.IsDirectoryWritable(tempPath))
                return null;

            tempPath = Path.Combine(tempPath, (Path.GetFileNameWithoutExtension(fileName) ?? fileName) + ".jpg");

            DeleteFile(tempPath);

            return tempPath;
        }

        private void DeleteFile(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (File.Exists(path))
                    {
                        // Clearing the attributes first lets a read-only file be deleted. A failed
                        // delete is only logged, and the export later writes to the same path.
                        File.SetAttributes(path, FileAttributes.Normal);
                        File.Delete(path);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }
    }
}
