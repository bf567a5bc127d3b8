/*
 * Lets the user pick a background color from a list in a popup and stores the choice in the shared
 * settings. Opening the popup selects the stored color in the list. Picking a different color
 * saves it and closes the popup, and closing may move focus on. The same save-and-close path is
 * hooked to a mediator command, so the color can also be changed from outside the control.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Mediators;
using Common.Settings;

namespace Common.Styles.UserControls
{
	public partial class PopupBackgroundColor
	{
		public static readonly DependencyProperty IsPopupVisibleProperty =
			DependencyProperty.Register("IsPopupVisible", typeof(bool), typeof(PopupBackgroundColor), new PropertyMetadata(OnIsPopupVisibleChanged));

		public static readonly DependencyProperty BackgroundColorSelectedProperty =
			DependencyProperty.Register("BackgroundColorSelected", typeof(SolidColorBrush), typeof(PopupBackgroundColor), new UIPropertyMetadata(null));

		public static readonly DependencyProperty PopupPlacementProperty =
			DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(PopupBackgroundColor), new UIPropertyMetadata(PlacementMode.Bottom));

		public static readonly DependencyProperty PopupPlacementTargetProperty =
			DependencyProperty.Register("PopupPlacementTarget", typeof(UIElement), typeof(PopupBackgroundColor), new UIPropertyMetadata(null));

		public static readonly DependencyProperty PopupHorizontalOffsetProperty =
			DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(PopupBackgroundColor), new UIPropertyMetadata(0.0d));

		public static readonly DependencyProperty PopupVerticalOffsetProperty =
			DependencyProperty.Register("PopupVerticalOffset", typeof(double), typeof(PopupBackgroundColor), new UIPropertyMetadata(0.0d));

		/// <summary>
		/// The default list is built once at registration, so every control that doesn't set its
		/// own list shares that one instance.
		/// </summary>
		public static readonly DependencyProperty BackgroundColorListProperty = DependencyProperty.Register(
			"BackgroundColorList", typeof(ObservableCollection<BackgroundColor>), typeof(PopupBackgroundColor),
			new UIPropertyMetadata(new BackgroundColorList()));

		public PopupBackgroundColor()
		{
			InitializeComponent();

			// Routes the mediator's change-background command to SetBackgroundColor, so running
			// the command saves the color and closes this popup.
			CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands.ChangeBackground.ActionExecute =
				SetBackgroundColor;
		}

		public bool IsPopupVisible
		{
			get => (bool)GetValue(IsPopupVisibleProperty);

			set => SetValue(IsPopupVisibleProperty, value);
		}

		public SolidColorBrush BackgroundColorSelected
		{
			get => (SolidColorBrush)GetValue(BackgroundColorSelectedProperty);

			set => SetValue(BackgroundColorSelectedProperty, value);
		}

		public PlacementMode PopupPlacement
		{
			get => (PlacementMode)GetValue(PopupPlacementProperty);

			set => SetValue(PopupPlacementProperty, value);
		}

		public UIElement PopupPlacementTarget
		{
			get => (UIElement)GetValue(PopupPlacementTargetProperty);

			set => SetValue(PopupPlacementTargetProperty, value);
		}

		public double PopupHorizontalOffset
		{
			get => (double)GetValue(PopupHorizontalOffsetProperty);

			set => SetValue(PopupHorizontalOffsetProperty, value);
		}

		public double PopupVerticalOffset
		{
			get => (double)GetValue(PopupVerticalOffsetProperty);

			set => SetValue(PopupVerticalOffsetProperty, value);
		}

		public ObservableCollection<BackgroundColor> BackgroundColorList
		{
			get => (ObservableCollection<BackgroundColor>)GetValue(BackgroundColorListProperty);

			set => SetValue(BackgroundColorListProperty, value);
		}

		public void SelectCurrentBackgroundColorInList()
		{
			var currentColor = CommonSettings.Instance.GetSelectedBackgroundColor();
			// Matches colors by their string form, not by brush instance. With no match,
			// FirstOrDefault gives null and the selection is cleared. This assumes ItemsSource is
			// a BackgroundColorList.
			var colorListElement = (ColorsListBox.ItemsSource as BackgroundColorList)
				.Where(x => x.Color.ToString() == currentColor.Color.ToString())
				.FirstOrDefault();
			ColorsListBox.SelectedItem = colorListElement;
		}

		private static void OnIsPopupVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			if (!(sender is PopupBackgroundColor popupBackgroundColorControl))
			{
				return;
			}

			// Opening syncs the list to the stored color, and closing hands focus on.
			if (popupBackgroundColorControl.IsPopupVisible)
			{
				popupBackgroundColorControl.SelectCurrentBackgroundColorInList();
			}
			else
			{
				popupBackgroundColorControl.ChangeFocus();
			}
		}

		private void ChangeFocus()
		{
			// With a placement target set, focus is left where it is; otherwise it moves to the
			// next element in tab order.
			if (PopupPlacementTarget != null)
			{
				return;
			}

			var request = new TraversalRequest(FocusNavigationDirection.Next);
			MoveFocus(request);
		}

		private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The selection is null when it was cleared, such as when no list entry matched the
			// stored color.
			if (ColorsListBox.SelectedItem == null)
			{
				return;
			}

			var selectedColor = (ColorsListBox.SelectedItem as BackgroundColor).Color;
			var currentColor = CommonSettings.Instance.GetSelectedBackgroundColor();
			SetCurrentValue(BackgroundColorSelectedProperty, selectedColor);
			// Only a color that differs from the stored one is saved. When opening the popup
			// reselects the stored color, this check keeps that from closing the popup at once.
			if (selectedColor.Color.ToString() != currentColor.Color.ToString())
			{
				SetBackgroundColor(selectedColor);
			}
		}

		private void SetBackgroundColor(SolidColorBrush colorSelected)
		{
			// A null brush leaves both the settings and the popup unchanged.
			if (colorSelected == null)
			{
				return;
			}

			CommonSettings.Instance.SelectBackgroundColor(colorSelected);
			// SetCurrentValue closes the popup without replacing any binding on IsPopupVisible,
			// and the change handler then runs ChangeFocus.
			SetCurrentValue(IsPopupVisibleProperty, false);
		}
	}
}
