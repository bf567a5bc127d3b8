-- The <appName> plug-in for Lightroom Classic; its install fills in the names and the program's path.
return {
	LrSdkVersion = 6.0,
	LrToolkitIdentifier = "com.sydalin.<spacelessAppName>.export",
	LrPluginName = "<appName>",
	LrExportMenuItems = {
		{ title = "Edit in <appName>", file = "EditInApp.lua" },
	},
	VERSION = { major = 4, minor = 0, revision = 0 },
}
