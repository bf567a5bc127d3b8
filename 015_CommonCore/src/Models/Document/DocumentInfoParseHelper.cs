/*
 * Copies eight bundle and version strings from a plist dictionary onto a document-info object,
 * each read by its key through PListParseHelper.GetValueStringNode.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    public static class DocumentInfoParseHelper
    {
        /// <summary>
        /// Overwrites properties on the instance passed in and returns that same instance, so a
        /// caller can create and fill it in one expression; a null documentInfo is returned as null
        /// and nothing is read from the node.
        /// </summary>
        public static T SetDocumentInfo<T>(DictionaryNode node, T documentInfo)
            where T : IDocumentInfo
        {
            if (documentInfo != null)
            {
                documentInfo.CFBundleIdentifier = PListParseHelper.GetValueStringNode(node, "CFBundleIdentifier");
                documentInfo.CFBundleInfoDictionaryVersion = PListParseHelper.GetValueStringNode(node, "CFBundleInfoDictionaryVersion");
                documentInfo.CFBundleName = PListParseHelper.GetValueStringNode(node, "CFBundleName");
                documentInfo.CFBundlePackageType = PListParseHelper.GetValueStringNode(node, "CFBundlePackageType");
                documentInfo.CFBundleShortVersionString = PListParseHelper.GetValueStringNode(node, "CFBundleShortVersionString");
                documentInfo.CFBundleVersion = PListParseHelper.GetValueStringNode(node, "CFBundleVersion");
                documentInfo.MPMainBundleIdentifier = PListParseHelper.GetValueStringNode(node, "MPMainBundleIdentifier");
                documentInfo.DocumentVersion = PListParseHelper.GetValueStringNode(node, "DocumentVersion");
            }

            return documentInfo;
        }
    }
}
