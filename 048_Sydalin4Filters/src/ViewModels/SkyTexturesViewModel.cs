/*
 * Builds the sky texture drop-down and keeps it in step with a string option model whose value is
 * the texture path and whose info text is the shown name. Menu commands pick a listed texture, the
 * original sky or a custom file chosen through a dialog, or open the new-sky-images URL. Each pick
 * writes to the model, and the model's ValueChanged event then refreshes the title and the check
 * marks. A custom file's path is saved in the settings and restored as a menu item on later
 * construction if the file still exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Common.Core.Storages;
using Common.Files.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Common.Settings;
using Sydalin.Filters.Models.Effects;
using Sydalin.Filters.ViewModels.BaseEffects;
using Prism.Commands;

namespace Sydalin4.Filters.ViewModels
{
	public class SkyTexturesViewModel : DropDownButtonViewModel
	{
		#region Fields

		private DelegateCommand<ICommonMenuItem> _loadFileCommand;
		private DelegateCommand<ICommonMenuItem> _loadOriginalSkyCommand;
		private DelegateCommand<ICommonMenuItem> _loadCustomSkyCommand;
		private DelegateCommand<ICommonMenuItem> _downloadNewSkyCommand;

		private OptionalDataModel<string> _model;
		private ReadOnlyCollection<string> _skyTextures;

		/// <summary>
		/// Holds at most one custom texture item, created on first use and updated in place after
		/// that.
		/// </summary>
		public MenuSelectableItem CustomTextureMenuItem;

		private readonly string _baseHeaderText = "Sky Selection".Translate();
		private readonly string _originalSkyMenuItemText = "Original Sky".Translate();
		private readonly string _loadCustomSkyMenuItemText = "Load Custom Sky Image...".Translate();
		private readonly string _downloadNewSkyMenuItemText = "Download New Sky Images...".Translate();
		/// <summary>
		/// File dialog filter in label|patterns form, with a translated label.
		/// </summary>
		private readonly string _skyTexturesExtensions = _allStr + " |*.jpg;*.jpeg;*.tif;*.tiff;*.png;";

		private static string _allStr => "All".Translate();

		#endregion // Fields

		#region Properties

		public DelegateCommand<ICommonMenuItem> LoadFileCommand =>
			_loadFileCommand ?? (_loadFileCommand = new DelegateCommand<ICommonMenuItem>(LoadFileCommandExecute));
		public DelegateCommand<ICommonMenuItem> LoadOriginalSkyCommand =>
			_loadOriginalSkyCommand ?? (_loadOriginalSkyCommand = new DelegateCommand<ICommonMenuItem>(LoadOriginalSkyCommandExecute));
		public DelegateCommand<ICommonMenuItem> LoadCustomSkyCommand =>
			_loadCustomSkyCommand ?? (_loadCustomSkyCommand = new DelegateCommand<ICommonMenuItem>(LoadCustomSkyCommandExecute));
		public DelegateCommand<ICommonMenuItem> DownloadNewSkyCommand =>
			_downloadNewSkyCommand ?? (_downloadNewSkyCommand = new DelegateCommand<ICommonMenuItem>(DownloadNewSkyCommandExecute));

		#endregion // Properties

		public SkyTexturesViewModel(OptionalDataModel<string> model)
		{
			_model = model;
			_model.ValueChanged += OnValueChanged;
			InitMenu();
			UpdateHeader();
		}

		private void OnValueChanged()
		{
			UpdateHeader();
		}

		private void LoadOriginalSkyCommandExecute(ICommonMenuItem item)
		{
			// An empty value stands for the original sky. Its menu name is stored as the info, so
			// the header and check mark follow it. As in SetTexture, the info is set before the
			// value, so the ValueChanged header refresh already sees it.
			_model.SetOptionalDataInfo(item.Name);
			_model.UpdateValue(String.Empty);
		}

		internal void Reset()
		{
			UpdateHeader();
		}

		private void LoadFileCommandExecute(ICommonMenuItem item)
		{
			// ItemData holds the file path given when the item was built.
			var data = (string)item.ItemData;
			SetTexture(data, item.Name);
		}

		private void LoadCustomSkyCommandExecute(ICommonMenuItem item)
		{
			var dlg = FileDialogHelper.CreateLoadDialog(_skyTexturesExtensions);
			// A cancelled dialog changes nothing, including the saved setting.
			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;

			var textureFile = dlg.FileName;
			var textureName = GetTextureName(textureFile);

			// The menu item is updated before SetTexture, so the check-mark refresh raised by the
			// value change finds it under its new name.
			UpdateCustomTextureMenuItem(textureFile, textureName);

			SetTexture(textureFile, textureName);

			CommonSettings.Instance.SetCustomSkyTexture(textureFile);
		}

		private void DownloadNewSkyCommandExecute(ICommonMenuItem item)
		{
			UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlGetNewSkyImages());
		}

		private void UpdateCustomTextureMenuItem(string pathToFile, string name)
		{
			if (CustomTextureMenuItem == null)
			{
				CustomTextureMenuItem = new MenuSelectableItem(pathToFile, name, LoadFileCommand);
				// Appended after the load item, at the end of the menu.
				MenuItems?.Add(CustomTextureMenuItem);
			}
			else
			{
				CustomTextureMenuItem.Name = name;
				CustomTextureMenuItem.ItemData = pathToFile;
			}
		}

		private void SetTexture(string filePath, string name)
		{
			// An empty path is ignored, so the original sky can't be chosen through this route.
			if (string.IsNullOrEmpty(filePath)) return;

			_model.SetOptionalDataInfo(name);
			_model.UpdateValue(filePath);
		}

		private void UpdateHeader()
		{
			string name = _model.OptionalDataInfo;
			// Empty info shows the translated base header text instead of a name.
			Title = string.IsNullOrEmpty(name) ? _baseHeaderText : name;
			UpdateSelection(name);
		}

		private void UpdateSelection(string textureOriginName)
		{
			// Matching is by display name, so every item with that name is checked and all others
			// are unchecked.
			if (MenuItems != null)
				foreach (var item in MenuItems)
					item.IsChecked = item.Name == textureOriginName;
		}

		private void InitMenu()
		{
			// Menu order: download, separator, original sky, separator, one item per listed
			// texture named by its file name without extension, separator, custom load item; a
			// saved custom texture is appended last.
			_skyTextures = SkyTexturesCollection.GetSkyTextures();
			var items = new List<ICommonMenuItem>();
			items.Add(new MenuSelectableItem(_downloadNewSkyMenuItemText, DownloadNewSkyCommand));
			items.Add(new MenuSeparator());
			items.Add(new MenuSelectableItem(_originalSkyMenuItemText, LoadOriginalSkyCommand));
			items.Add(new MenuSeparator());
			foreach (string skyTextureFile in _skyTextures)
			{
				items.Add(new MenuSelectableItem(skyTextureFile, GetTextureName(skyTextureFile), LoadFileCommand));
			}
			items.Add(new MenuSeparator());
			items.Add(new MenuSelectableItem(_loadCustomSkyMenuItemText, LoadCustomSkyCommand));
			MenuItems = new ObservableCollection<ICommonMenuItem>(items);
			InitCustomTextureMenuItem();
		}

		private void InitCustomTextureMenuItem()
		{
			var path = CommonSettings.Instance.GetCustomSkyTexture();
			// The saved path is used only if it is non-empty and the file still exists.
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
				UpdateCustomTextureMenuItem(path, GetTextureName(path));
		}

		private string GetTextureName(string pathToTextureFile) => Path.GetFileNameWithoutExtension(pathToTextureFile);
	}
}
