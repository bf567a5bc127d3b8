/*
 * Works out, once per process, which host application launched this program and in what mode. The
 * singleton constructor reads the command line and sets CurrentPlugin from the first plugin id
 * argument that is followed by a value, falling back to the parent process name. It then derives
 * IsSilentStart from the permission check and the -preset argument. The argument list captured at
 * construction is reused later by HandleSilentStartup, and GetCommandlineParameterValue is shared
 * with PluginManager for reading name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Logics;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Enums;
using System.IO;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Helpers;

namespace Common.Plugin
{
    public class PluginHelper : IPluginHelper
    {
        /// <summary>
        /// Created lazily by Instance under syncRoot; the second null check inside the lock keeps
        /// two racing threads from building two instances.
        /// </summary>
        private static PluginHelper _instance;

        /// <summary>
        /// Filled by InitCurrentPlugin from Environment.GetCommandLineArgs, so element 0 is the
        /// program path rather than a user argument.
        /// </summary>
        private List<string> _args;

        #region Properties

        public List<PluginEnum> Plugins { get; private set; }

        public bool IsExternalEditor { get; private set; }

        public bool IsSilentStart { get; private set; }

        public PluginEnum CurrentPlugin { get; private set; }

        public bool IsPluginMode => CurrentPlugin != PluginEnum.NoPlugin;

        #endregion Properties

        public static IPluginHelper Instance
        {
            get 
            { 
                if (_instance == null)
                {
                    lock (syncRoot)
					{
						if (_instance == null)
						{
							_instance = new PluginHelper();
						}
					}
                }

                return _instance; 
            }
        }

        private PluginHelper()
        { 
            Init();
        }

        #region Methods

        private void Init()
        {
            // The list order decides the match order in InitCurrentPlugin: PluginEnum.Photoshop
            // and PluginEnum.PsElements share the id "photoshop", so that argument resolves to
            // PluginEnum.Photoshop, which is checked first.
            Plugins = new List<PluginEnum>() { PluginEnum.Photoshop, PluginEnum.Lightroom, PluginEnum.PsElements };

            InitCurrentPlugin();

            var isPluginEnabled = IsPluginEnabled(CurrentPlugin);

            // Silent when the chosen plugin is not permitted, or when it is PluginEnum.Lightroom
            // and -preset has a value; NoPlugin counts as enabled, so a plain launch is not
            // silent.
            IsSilentStart = isPluginEnabled == false || IsSilentStartup(CurrentPlugin);
        }

        public void HandleSilentStartup(IPathsProvider pathProvider)
        {
            if (IsPluginEnabled(CurrentPlugin) == false || CurrentPlugin != PluginEnum.Lightroom)
            {
                return;
            }
            
            var presetFilePath = GetCommandlineParameterValue(_args, "-preset");

            var settingsPresetFilePath = Path.Combine(pathProvider.GetAppSettingsFolder(), "presets.xml");

            try
            {
                // File.Copy without the overwrite flag throws if the destination already exists,
                // and an empty -preset value also throws; any failure is only logged as a warning
                // and not rethrown.
                File.Copy(settingsPresetFilePath, presetFilePath);
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        public bool CheckForAllowRotation()
        {
            // Returns false only in plugin mode with PluginEnum.Photoshop or
            // PluginEnum.PsElements; other plugins and a plain launch allow rotation.
            if (Instance.IsPluginMode && (Instance.CurrentPlugin == PluginEnum.Photoshop || Instance.CurrentPlugin == PluginEnum.PsElements))
            {
                return false;
            }

            return true;
        }

        public bool IsPhotoshopPlugin()
        {
            // A substring test on the raw arguments, looser than InitCurrentPlugin, which needs
            // the exact argument "photoshop" followed by a value.
            return Environment.GetCommandLineArgs().Any(a => a.Contains("photoshop"));
        }	

        public string GetPluginIdArgument(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop:
	            case PluginEnum.PsElements:
                {
                    return "photoshop";
                }

                case PluginEnum.Lightroom:
                {
                    return "lightroom";
                }
            }

            // NoPlugin and any member not listed above get an empty id.
            return string.Empty;
        }

        private void InitCurrentPlugin()
        {
            _args = Environment.GetCommandLineArgs().ToList();

            foreach (var plugin in Plugins)
            {
                var id = GetPluginIdArgument(plugin);
                var value = GetCommandlineParameterValue(_args, id);
                if (string.IsNullOrEmpty(value) == false)
                {
                    CurrentPlugin = plugin;

                    break;
                }
            }

            // Only reached when no id argument matched; a parent process with exactly the name
            // tested here marks the run as PluginEnum.Lightroom launched as an external editor.
            if (CurrentPlugin == PluginEnum.NoPlugin)
            {
                string parentProcessName = ProcessHelper.GetCurrentProcessParent();
                if (string.IsNullOrEmpty(parentProcessName) == false && parentProcessName == "Lightroom")
                {
                    CurrentPlugin = PluginEnum.Lightroom;
                    IsExternalEditor = true;
                }
            }
        }

        public bool IsPluginEnabled(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop:
                {
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.PhotoshopPlugin);
                }
				
                case PluginEnum.PsElements:
                {
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.PhotoshopElementsPlugin);
                }
				
                case PluginEnum.Lightroom:
                {
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.LightroomPlugin);
                }
            }

            // Members without a permission of their own, including NoPlugin, count as enabled.
            return true;
        }

        internal static string GetCommandlineParameterValue(List<string> args, string parameterName)
        {
            // Uses the first exact match only. For example, ["app.exe", "-preset", "p.xml"] with
            // "-preset" returns "p.xml"; if the name is missing or is the last argument, the
            // result is an empty string.
            int index = args.IndexOf(parameterName);
            if (index > -1 && args.Count > (index + 1))
            {
                return args[index + 1];
            }

            return string.Empty;
        }

        private bool IsSilentStartup(PluginEnum plugin)
        {
            // Reads from _args, so InitCurrentPlugin must have run first, as Init ensures.
            var id = GetCommandlineParameterValue(_args, "-preset");
            return plugin == PluginEnum.Lightroom && string.IsNullOrEmpty(id) == false;
        }

        #endregion Methods

        private static object syncRoot = new object();
    }
}
