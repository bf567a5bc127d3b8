/*
 * Builds and posts usage-analytics records. The public SendAnalyticsAsync maps each event value to
 * a target URL and a string dictionary of fields, adds an isTrial flag, and hands the dictionary
 * to the private overload, which encodes it and posts it to the server. Most events go through
 * GetAnalyticsData, which stamps the common identity fields: the hardware ID, a UTC timestamp, the
 * client ID, the app version and the bundle ID. Category wrappers around it fix the Screen and
 * Category pair for each event group. Hardware, first-trial and activation events use their own
 * URLs and their own smaller payloads.
 */
#region Usings
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Web.Enums;
using Common.Web.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Native.Helpers;
using System.Management;
#endregion

namespace Common.Web.Helpers
{
    /// <summary>
    /// Holds no state of its own. Each call reads the singletons UrlManager, ApplicationHelper and
    /// PluginHelper and the static HardwareHelper when it runs, so the payload reflects their
    /// values at that moment.
    /// </summary>
    public class AnalyticsHelper : IAnalyticsHelper
    {
        #region AnalyticsMethods
        /// <summary>
        /// Returns true only when the server answers with SerialValidationResultEnum.OK. The type
        /// of additionalData is checked per event with "is" or "as". A value of the wrong type or a
        /// null is not an error: the field that depends on it stays empty.
        /// </summary>
        public Task<bool> SendAnalyticsAsync(AnalyticsEventsEnum analyticsEvent, bool isTrial, object additionalData = null, string photoId = "")
        {
            // This is the default endpoint. Only the Hardware, FirstTrial and Activated cases
            // replace it.
            string url = UrlManager.Instance.GetUrlStatisticEvents();
            // An event that matches no case keeps this empty dictionary, so only the isTrial field
            // is posted to the default URL.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string screen = string.Empty;
            string category = string.Empty;
            string action = string.Empty;
            string label = string.Empty;
            string value = string.Empty;
            string presetId;
            string trial;

            switch (analyticsEvent)
            {
                #region App Launch Events

                case AnalyticsEventsEnum.AppLaunched:
                    // additionalData counts as a trial only when it is a boxed true. Any other
                    // value, including null, reports "Full Version Started". The label is still
                    // empty at this point.
                    action = additionalData is bool && (bool)additionalData ? "Trial Version Started" : "Full Version Started";
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;

                case AnalyticsEventsEnum.Startup:
                    action = "App Launched";
                    // The label depends on how the app is hosted: standalone, or a plugin of one
                    // of the supported hosts.
                    label = GetAppLaunchedLabel();
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;

                case AnalyticsEventsEnum.UILoadedTime:
                    action = "Launch End";
                    label = "Time";
                    if (additionalData is TimeSpan)
                    {
                        var ts = (TimeSpan)additionalData;
                        // The cast truncates the value, so 1234.9 ms is sent as "1234". If
                        // additionalData is not a TimeSpan, Value is sent as an empty string.
                        value = ((int)ts.TotalMilliseconds).ToString();
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label, value);
                    break;

                case AnalyticsEventsEnum.StartupViewMode:
                    action = "Image mode on Launch";
                    if (additionalData is ViewModesEnum)
                    {
                        var mode = (ViewModesEnum)additionalData;
                        // Every mode other than Gallery is reported as "Single Image". A value of
                        // another type leaves the label empty.
                        label = mode == ViewModesEnum.Gallery ? "Gallery" : "Single Image";
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;

                case AnalyticsEventsEnum.StartupImagesCount:
                    action = "Image in library";
                    label = "Quantity";
                    if (additionalData is int)
                    {
                        int quantity = (int)additionalData;
                        value = quantity.ToString();
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label, value);
                    break;

                case AnalyticsEventsEnum.LanguageOnStartup:
                    action = "Locale at launch";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;

                // The hardware payload does not go through GetAnalyticsData, so it has no Screen,
                // Category, Action, Date or Version fields.
                case AnalyticsEventsEnum.Hardware:
                    url = UrlManager.Instance.GetUrlStatisticOnHardware();
                    dict = GetAnalyticsDataHardware();
                    break;

                case AnalyticsEventsEnum.FirstTrial:
                    url = UrlManager.Instance.GetUrlStatisticOnFirstTrial();
                    // Only the client ID is sent here. isTrial is still appended after the switch.
                    dict = new Dictionary<string, string>()
                        {
                            { "id", ApplicationHelper.Instance.ClientId }
                        };
                    break;

                case AnalyticsEventsEnum.Activated:
                    url = UrlManager.Instance.GetUrlStatisticOnActivation();
                    // additionalData carries the email, and a value that is not a string is sent
                    // as an empty string.
                    var email = additionalData as string ?? string.Empty;
                    dict = new Dictionary<string, string>()
                        {
                            { "id", ApplicationHelper.Instance.ClientId },
                            { "email", email }
                        };
                    break;

                #endregion

                #region Onboarding Events

                // All thirteen onboarding events share one Screen and Category, and
                // GetOnboardingAction turns the event value into its action text.
                case AnalyticsEventsEnum.OnboardingOnboardingLaunched:
                case AnalyticsEventsEnum.OnboardingGetStartedClicked:
                case AnalyticsEventsEnum.OnboardingAddFolder:
                case AnalyticsEventsEnum.OnboardingChangeCatalog:
                case AnalyticsEventsEnum.OnboardingModify:
                case AnalyticsEventsEnum.Onboarding2ScreenPassed:
                case AnalyticsEventsEnum.Onboarding3ScreenPassed:
                case AnalyticsEventsEnum.Onboarding4ScreenPassed:
                case AnalyticsEventsEnum.Onboarding5ScreenPassed:
                case AnalyticsEventsEnum.Onboarding6ScreenPassed:
                case AnalyticsEventsEnum.Onboarding7ScreenPassed:
                case AnalyticsEventsEnum.Onboarding8ScreenPassed:
                case AnalyticsEventsEnum.OnboardingLetsGoClicked:
                    screen = "Onboarding";
                    category = "Onboarding";
                    action = GetOnboardingAction(analyticsEvent);
                    dict = GetAnalyticsData(screen, category, action);
                    break;

                #endregion

                #region Image Adjustment Events

                case AnalyticsEventsEnum.SyncAdjustment:
                    screen = "Image";
                    category = "Adjustments";
                    action = "Sync Adjustments";
                    label = "Quantity";
                    // Value is set only when additionalData is an int, for example 5 gives "5".
                    // Otherwise Value is omitted, because GetAnalyticsData skips a null value.
                    if (additionalData is int)
                    {
                        int numItems = (int)additionalData;
                        value = numItems.ToString();
                    }
                    dict = GetAnalyticsData(screen, category, action, label, value);
                    break;

                case AnalyticsEventsEnum.ExportToImage:
                    screen = "Edit Image Screen";
                    category = "Global";
                    action = "Exported To Image";
                    label = "Quantity";
                    if (additionalData is int)
                    {
                        int numItems = (int)additionalData;
                        value = numItems.ToString();
                    }
                    dict = GetAnalyticsData(screen, category, action, label, value);
                    break;

                case AnalyticsEventsEnum.ShareToMail:
                    label = "Share to Mail";
                    // The label alone tells the share targets apart. Screen, Category and Action
                    // are fixed by GetAnalyticsDataExportShare.
                    dict = GetAnalyticsDataExportShare(label);
                    break;

                case AnalyticsEventsEnum.ShareToSmugMug:
                    label = "Share to SmugMug";
                    dict = GetAnalyticsDataExportShare(label);
                    break;

                case AnalyticsEventsEnum.PresetSelected:
                case AnalyticsEventsEnum.PresetsCategorySelected:
                    screen = "Edit Image Screen";
                    category = "Presets Panel";
                    // One case serves both events, and this ternary picks the action text.
                    action = analyticsEvent == AnalyticsEventsEnum.PresetSelected ? "Preset Selected" : "Presets Category Selected";
                    presetId = additionalData as string ?? string.Empty;
                    // The preset or category ID is passed in the Label position of the payload.
                    dict = GetAnalyticsData(screen, category, action, presetId);
                    break;

                #endregion

                #region Top Menu Events

                case AnalyticsEventsEnum.ViewMode:
                    action = "Image mode selected";
                    if (additionalData is NavigationToViewEnum)
                    {
                        var viewMode = (NavigationToViewEnum)additionalData;
                        // NavigationToViewEnum values other than Gallery and Preview give an empty
                        // label.
                        label = viewMode == NavigationToViewEnum.Gallery ? "Gallery" :
                                viewMode == NavigationToViewEnum.Preview ? "Single Image" : string.Empty;
                    }
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.MenuAddRefFolder:
                    action = "Add folder";
                    // The label is still empty here, so the record carries only the action.
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.ImportImages:
                    action = "Import Images";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.OpenImageRaw:
                case AnalyticsEventsEnum.OpenImageNonRaw:
                    action = "Open Image";
                    // Only the two open-image events reach this line, so any event other than
                    // OpenImageNonRaw is OpenImageRaw and is labelled "RAW".
                    label = analyticsEvent == AnalyticsEventsEnum.OpenImageNonRaw ? "non-RAW" : "RAW";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.BatchProcessingProcessed:
                case AnalyticsEventsEnum.BatchProcessingCanceled:
                    action = "Batch Processing";
                    label = analyticsEvent == AnalyticsEventsEnum.BatchProcessingProcessed ? "Processed" : "Canceled";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.CropToolApply:
                case AnalyticsEventsEnum.CropToolCancel:
                    action = "Crop Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.CropToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.FreeTransformToolApply:
                case AnalyticsEventsEnum.FreeTransformToolCancel:
                    action = "Free Transform Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.FreeTransformToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.CloneStampToolApply:
                case AnalyticsEventsEnum.CloneStampToolCancel:
                    action = "Clone & Stamp Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.CloneStampToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.EraseToolApply:
                case AnalyticsEventsEnum.EraseToolCancel:
                    action = "Erase Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.EraseToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                case AnalyticsEventsEnum.AddCustomPresetpack:
                    action = "Add Custom Presetpack";
                    presetId = additionalData as string ?? string.Empty;
                    // The preset pack identifier goes into the Label field.
                    dict = GetAnalyticsDataTopbarMenu(action, presetId);
                    break;

                case AnalyticsEventsEnum.PresetsPanelStateChanged:
                    action = "Looks";
                    // A missing or non-bool value leaves the label empty, so neither "Opened" nor
                    // "Closed" is sent.
                    if (additionalData is bool)
                    {
                        var opened = (bool)additionalData;
                        label = opened ? "Opened" : "Closed";
                    }
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;

                #endregion

                #region Left Menu Events

                // The action text is the same as MenuAddRefFolder. Only the Category ("Library"
                // rather than "Topbar_Menu") tells the two apart.
                case AnalyticsEventsEnum.LibraryAddRefFolder:
                    action = "Add folder";
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;

                case AnalyticsEventsEnum.SelectNode:
                    action = "Select folder";
                    // BaseNode is the fallback when additionalData is not a NodeTypeEnum.
                    // GetSelectedNodeLabel has no case for it, so it is reported as "Smart
                    // Filter".
                    NodeTypeEnum nodeType = NodeTypeEnum.BaseNode;
                    if (additionalData is NodeTypeEnum)
                    {
                        nodeType = (NodeTypeEnum)additionalData;
                    }
                    label = GetSelectedNodeLabel(nodeType);
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;

                #endregion

                #region Edit Panel Events

                case AnalyticsEventsEnum.PresetCreated:
                    action = "Preset Created";
                    label = "Custom";
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;

                case AnalyticsEventsEnum.ResetFiltersAll:
                case AnalyticsEventsEnum.ResetFilter:
                    action = "Reset Filters";
                    // The conditional operator binds looser than ??, so ResetFiltersAll always
                    // gives "Reset All". ResetFilter uses the filter name from additionalData, or
                    // an empty string.
                    label = analyticsEvent == AnalyticsEventsEnum.ResetFiltersAll ? "Reset All" : additionalData as string ?? string.Empty;
                    // The Extended variant adds Photo_id only when photoId is non-empty, so
                    // callers that omit it send the base edit-panel record.
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.FilterAdvancedSettings:
                    action = "Filter Advanced Settings";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.FilterQuickCompare:
                    action = "Filter Quick Compare";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.LayerAddedNewAdjustmentLayer:
                case AnalyticsEventsEnum.LayerAddedNewImageLayer:
                case AnalyticsEventsEnum.LayerAddedStampedLayer:
                    action = "Layer Added";
                    // The nested switch covers exactly the three layer events that reach this
                    // case, so the label is always set.
                    switch (analyticsEvent)
                    {
                        case AnalyticsEventsEnum.LayerAddedNewAdjustmentLayer:
                            label = "New Adjustment Layer";
                            break;
                        case AnalyticsEventsEnum.LayerAddedNewImageLayer:
                            label = "New Image Layer";
                            break;
                        case AnalyticsEventsEnum.LayerAddedStampedLayer:
                            label = "Stamped Layer";
                            break;
                    }
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;

                case AnalyticsEventsEnum.LayerRemoved:
                    action = "Layer Removed";
                    // The layer title is sent in the Label field.
                    string layerTitle = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, layerTitle);
                    break;

                case AnalyticsEventsEnum.LayerBlendSelected:
                    action = "Layer Blend Selected";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;

                case AnalyticsEventsEnum.FilterAdjusted:
                    action = "Filter Adjusted";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.FilterBlendSelected:
                    action = "Filter Blend Selected";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;

                case AnalyticsEventsEnum.GradientMaskApply:
                case AnalyticsEventsEnum.GradientMaskCancel:
                    action = "Gradient Mask";
                    label = analyticsEvent == AnalyticsEventsEnum.GradientMaskApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.RadialMaskApply:
                case AnalyticsEventsEnum.RadialMaskCancel:
                    action = "Radial Mask";
                    label = analyticsEvent == AnalyticsEventsEnum.RadialMaskApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.MaskingBrushApply:
                case AnalyticsEventsEnum.MaskingBrushCancel:
                    action = "Masking Brush";
                    label = analyticsEvent == AnalyticsEventsEnum.MaskingBrushApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                case AnalyticsEventsEnum.CreateLuminosityMask:
                    action = "Create Luminosity Mask";
                    // No case sets the label for this event, so it is sent empty.
                    dict = GetAnalyticsDataEditPanelExtended(action, label, photoId);
                    break;

                #endregion
            }

            // isTrial is added after the switch, so every payload carries it, including the
            // hardware, first-trial and activation payloads. It is encoded as "1" or "0".
            trial = isTrial ? "1" : "0";
            dict.Add("isTrial", trial);

            // Returns the task of the private overload directly, without awaiting it here.
            return SendAnalyticsAsync(dict, url);
        }

        private async Task<bool> SendAnalyticsAsync(Dictionary<string, string> dict, string url)
        {
            // The dictionary is serialized into request data first, then posted to the chosen URL.
            var data = SpecialWebHelper.BuildRequestData(dict);
            var response = await SpecialWebHelper.GetServerResultAsync(url, data);
            return response.Result == SerialValidationResultEnum.OK;
        }

        /// <summary>
        /// Produces the standard record with nine fixed keys, plus Value when value is non-null.
        /// Passing an empty string still adds Value, with an empty text, while null omits the key.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsData(string screen, string category, string action, string label = "", string value = null)
        {
            string UID = HardwareHelper.GetUserHID();
            var now = DateTime.UtcNow;
            // The UTC time is written as 14 digits: year, month, day, hour, minute and second with
            // no separators.
            string date = now.ToString("yyyyMMddHHmmss");
            string CID = ApplicationHelper.Instance.ClientId;
            string version = ApplicationHelper.Instance.FullAppVersion;
            // The bundle ID enum is sent as its numeric value, not its name.
            string bundleId = ((int)ApplicationHelper.Instance.AppInfo.BundleId).ToString();

            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                    { "UID", UID },
                    { "Date", date },
                    { "CID", CID },
                    { "Screen", screen },
                    { "Category", category },
                    { "Action", action },
                    { "Label", label },
                    { "Version", version },
                    { "Bundle_id", bundleId },
                };
            if (value != null)
            {
                dict.Add("Value", value);
            }
            return dict;
        }

        /// <summary>
        /// Plugin values not listed here give an empty label.
        /// </summary>
        private string GetAppLaunchedLabel()
        {
            var label = string.Empty;
            switch (PluginHelper.Instance.CurrentPlugin)
            {
                case PluginEnum.NoPlugin:
                    label = "as Standalone";
                    break;
                case PluginEnum.Photoshop:
                    label = "as Plugin - Photoshop";
                    break;
                case PluginEnum.PsElements:
                    label = "as Plugin - Photoshop Elements";
                    break;
                case PluginEnum.Lightroom:
                    label = "as Plugin - Lightroom";
                    break;
            }
            return label;
        }

        /// <summary>
        /// The default value is an empty string, not null, so every launch record carries a Value
        /// key, empty unless the caller supplies one.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataAtLaunch(string action, string label, string value = "")
        {
            string screen = "Load Image Screen";
            string category = "At Launch";
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Gathers the machine description from HardwareHelper, one string per field, together with
        /// the UID, the CID and the UI culture.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataHardware()
        {
            string UID = HardwareHelper.GetUserHID();
            string CID = ApplicationHelper.Instance.ClientId;
            string osVersion = HardwareHelper.GetWindowsVersion();
            string deviceModel = HardwareHelper.GetDeviceModel();
            string processors = HardwareHelper.GetProcessorsNames();
            string ram = HardwareHelper.GetRam();
            string videos = HardwareHelper.GetVideos();
            string currentResolution = HardwareHelper.GetCurrentResolution();
            string allResolutions = HardwareHelper.GeAllResolutions();
            // The UI culture name, such as "en-US", is read from the calling thread. The result
            // depends on which thread the call runs on.
            string locale = Thread.CurrentThread.CurrentUICulture.Name;

            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                    { "UID", UID },
                    { "CID", CID },
                    { "OsVersion", osVersion },
                    { "DeviceModel", deviceModel },
                    { "Processors", processors },
                    { "RAM", ram },
                    { "Videos", videos },
                    { "CurrentResolution", currentResolution },
                    { "AllResolutions", allResolutions },
                    { "Locale", locale },
                };

            return dict;
        }

        /// <summary>
        /// Maps each onboarding event to its action text. Any other event gives an empty string.
        /// </summary>
        private string GetOnboardingAction(AnalyticsEventsEnum analyticsEvent)
        {
            string actionName;
            switch (analyticsEvent)
            {
                case AnalyticsEventsEnum.OnboardingOnboardingLaunched:
                    actionName = "Onboarding launched";
                    break;
                case AnalyticsEventsEnum.OnboardingGetStartedClicked:
                    actionName = "GetStarted clicked";
                    break;
                case AnalyticsEventsEnum.OnboardingAddFolder:
                    actionName = "Add folder";
                    break;
                case AnalyticsEventsEnum.OnboardingChangeCatalog:
                    actionName = "Change catalog";
                    break;
                case AnalyticsEventsEnum.OnboardingModify:
                    actionName = "Modify";
                    break;
                case AnalyticsEventsEnum.Onboarding2ScreenPassed:
                    actionName = "2screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding3ScreenPassed:
                    actionName = "3screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding4ScreenPassed:
                    actionName = "4screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding5ScreenPassed:
                    actionName = "5screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding6ScreenPassed:
                    actionName = "6screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding7ScreenPassed:
                    actionName = "7screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding8ScreenPassed:
                    actionName = "8screen passed";
                    break;
                case AnalyticsEventsEnum.OnboardingLetsGoClicked:
                    actionName = "Let's go clicked";
                    break;
                default:
                    actionName = string.Empty;
                    break;
            };
            return actionName;
        }

        /// <summary>
        /// Fixes Screen, Category and Action for export and share events, so only the label varies.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataExportShare(string label, string value = null)
        {
            string screen = "Edit Image Screen";
            string category = "Global";
            string action = "Export-Share";
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Fixes the screen and the "Topbar_Menu" category, and passes any value on, where null
        /// omits the Value key.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataTopbarMenu(string action, string label, string value = null)
        {
            string screen = "Edit Image Screen";
            string category = "Topbar_Menu";
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Always omits the Value key, because no value is passed to GetAnalyticsData.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataEditPanel(string action, string label)
        {
            string screen = "Edit Image Screen";
            string category = "Edit Panel";
            return GetAnalyticsData(screen, category, action, label);
        }

        /// <summary>
        /// Adds Photo_id on top of the edit-panel record when photoId is not null or empty.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataEditPanelExtended(string action, string label, string photoId)
        {
            var dict = GetAnalyticsDataEditPanel(action, label);
            if (!string.IsNullOrEmpty(photoId))
            {
                dict.Add("Photo_id", photoId);
            }
            return dict;
        }

        /// <summary>
        /// Maps a library node type to its label. Every type without a case, including BaseNode,
        /// falls to "Smart Filter".
        /// </summary>
        private string GetSelectedNodeLabel(NodeTypeEnum nodeType)
        {
            var label = string.Empty;
            switch (nodeType)
            {
                case NodeTypeEnum.RefFolder:
                    label = "Folders";
                    break;
                case NodeTypeEnum.Collection:
                    label = "Albums";
                    break;
                case NodeTypeEnum.SingleImageEdits:
                    label = "Single Image Edits";
                    break;
                case NodeTypeEnum.RecentlyAdded:
                    label = "Recently added";
                    break;
                case NodeTypeEnum.RecentlyEdited:
                    label = "Recently edited";
                    break;
                case NodeTypeEnum.LostEdits:
                    label = "Lost Edits";
                    break;
                default:
                    label = "Smart Filter";
                    break;
            }
            return label;
        }

        /// <summary>
        /// Fixes the screen and the "Library" category for left-menu events.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataLibrary(string action, string label)
        {
            string screen = "Edit Image Screen";
            string category = "Library";
            return GetAnalyticsData(screen, category, action, label);
        }


        #endregion
    }
}
