-- Edit in <appName>: the selected photo is rendered to a TIFF and opened in <appName>; the file it
-- writes back (its path is left in the import file) is added to the catalog above the photo.
local LrApplication = import "LrApplication"
local LrExportSession = import "LrExportSession"
local LrFileUtils = import "LrFileUtils"
local LrPathUtils = import "LrPathUtils"
local LrStringUtils = import "LrStringUtils"
local LrTasks = import "LrTasks"

LrTasks.startAsyncTask(function()
	local catalog = LrApplication.activeCatalog()
	local photo = catalog:getTargetPhoto()
	if not photo then
		return
	end

	local folder = LrPathUtils.getStandardFilePath("temp")
	local session = LrExportSession {
		photosToExport = { photo },
		exportSettings = {
			LR_export_destinationType = "specificFolder",
			LR_export_destinationPathPrefix = folder,
			LR_export_useSubfolder = false,
			LR_format = "TIFF",
			LR_export_bitDepth = 16,
			LR_collisionHandling = "overwrite",
		},
	}
	for _, rendition in session:renditions() do
		local success, source = rendition:waitForRender()
		if success then
			local result = LrPathUtils.removeExtension(source) .. "_<spacelessAppName>-edit.tif"
			local importFile = LrPathUtils.removeExtension(source) .. "_<spacelessAppName>-import.txt"
			LrTasks.execute('""<pluginPath>" lightroom "' .. source .. '" -MPResPath ' .. LrStringUtils.encodeBase64(result)
				.. ' -MPImportResPath ' .. LrStringUtils.encodeBase64(importFile) .. '"')
			local imported = LrFileUtils.exists(importFile) and LrFileUtils.readFile(importFile)
			if imported and LrFileUtils.exists(imported) then
				catalog:withWriteAccessDo("<appName>", function()
					catalog:addPhoto(imported, photo, "above")
				end)
			end
		end
	end
end)
