/*
 * Persists social login tokens in share.xml inside the application settings folder, under a
 * storage root with a facebook and a twitter child element. The static constructor resolves the
 * folder through the Unity container, creates the folder if needed and fixes the file path once.
 * Each save method loads the file or starts a new document, updates or adds its service's element,
 * and writes the whole file back. Each load method re-reads the file and returns the first
 * matching value. All I/O and XML errors are swallowed, so a failed save is silent and a failed
 * load returns null.
 */
using Common.Infrastructure.ApplicationEnvironment;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Unity;

namespace Common.TabMenu.Helper
{
    public class ShareStorage
    {
        /// <summary>
        /// Holds the full path of share.xml, set once by the static constructor. Every load and
        /// save reads or rewrites this whole file.
        /// </summary>
        private static readonly string _pathToFile;

        static ShareStorage()
        {
            // A failure to create the folder is ignored here. Later saves and loads then fail
            // inside their own catch blocks, so saves do nothing and loads return null.
            var setPath = IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder();

            if (!Directory.Exists(setPath))
            {
                try
                {
                    Directory.CreateDirectory(setPath);
                }
                catch { }
            }

            _pathToFile = Path.Combine(setPath, "share.xml");
        }

        public static void SaveAccessTokenFacebook(string accessToken)
        {
            try
            {
                XDocument document = null;

                if (!File.Exists(_pathToFile))
                {
                    document = new XDocument(new XElement("storage"));
                }
                else
                {
                    document = XDocument.Load(_pathToFile);
                }

                // Replaces a document that has no root, so the lookups below can use Root without
                // a null check.
                if (document.Root == null)
                {
                    document = new XDocument(new XElement("storage"));
                }

                // Only the first facebook element is updated; if none exists, one is created with
                // its token child.
                var facebookElem = document.Root.Elements("facebook").FirstOrDefault();

                if (facebookElem == null)
                {
                    document.Root.Add(new XElement("facebook",
                        new XElement("token", accessToken)));
                }
                else
                {
                    // SetElementValue adds the token child if it is absent, and a null token
                    // removes the child instead.
                    facebookElem.SetElementValue("token", accessToken);
                }

                document.Save(_pathToFile);
            }
            catch
            {
                //do nothing 
            }
        }

        /// <summary>
        /// The key and secret are always written together, so the two Twitter load methods read a
        /// consistent pair.
        /// </summary>
        public static void SaveAuthenticationTokenTwitter(string authorizationKey, string authorizationSecret)
        {
            try
            {
                XDocument document = null;

                if (!File.Exists(_pathToFile))
                {
                    document = new XDocument(new XElement("storage"));
                }
                else
                {
                    document = XDocument.Load(_pathToFile);
                }

                if (document.Root == null)
                {
                    document = new XDocument(new XElement("storage"));
                }

                var twitterElem = document.Root.Elements("twitter").FirstOrDefault();

                if (twitterElem == null)
                {
                    document.Root.Add(new XElement("twitter",
                        new XElement("authorizationKey", authorizationKey),
                        new XElement("authorizationSecret", authorizationSecret)));
                }
                else
                {
                    twitterElem.SetElementValue("authorizationKey", authorizationKey);
                    twitterElem.SetElementValue("authorizationSecret", authorizationSecret);
                }

                document.Save(_pathToFile);
            }
            catch
            {
                //do nothing 
            }
        }

        /// <summary>
        /// Returns the first token under the first facebook element. A missing file, missing root
        /// or missing element all end in null, the first two through the swallowed exception.
        /// </summary>
        public static string LoadAccessTokenFacebook()
        {
            try
            {
                XDocument document = XDocument.Load(_pathToFile);

                foreach (var node in document.Root.Elements("facebook"))
                {
                    foreach (var elem in node.Elements("token"))
                    {
                        return elem.Value;
                    }
                }
            }
            catch
            {
                //do nothing 
            }

            return null;
        }

        /// <summary>
        /// Uses the same lookup as the Facebook load. An empty string saved at logout comes back as
        /// an empty string, not null, so callers must check for both.
        /// </summary>
        public static string LoadAuthenticationKeyTwitter()
        {
            try
            {
                XDocument document = XDocument.Load(_pathToFile);

                foreach (var node in document.Root.Elements("twitter"))
                {
                    foreach (var elem in node.Elements("authorizationKey"))
                    {
                        return elem.Value;
                    }
                }
            }
            catch
            {
                //do nothing 
            }

            return null;
        }

        public static string LoadAuthenticationSecretTwitter()
        {
            try
            {
                XDocument document = XDocument.Load(_pathToFile);

                foreach (var node in document.Root.Elements("twitter"))
                {
                    foreach (var elem in node.Elements("authorizationSecret"))
                    {
                        return elem.Value;
                    }
                }
            }
            catch
            {
                //do nothing 
            }

            return null;
        }
    }
}
