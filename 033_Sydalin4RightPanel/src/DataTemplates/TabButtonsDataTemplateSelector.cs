/*
 * Picks a tab button's template by looking up a resource whose key is built from the view model's
 * Type, and returns null for any other item or for a non-FrameworkElement container.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin4.RightPanel.DataTemplates
{
	public class TabButtonsDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			FrameworkElement element = container as FrameworkElement;

			if (element != null && item != null && item is ITabButtonViewModel tabButtonViewModel)
			{
				// A Type of X gives the key "XButtonDataTemplate"; if no such resource is found,
				// the result is null.
				var templateKey = $"{tabButtonViewModel.Type}ButtonDataTemplate";
				return element.TryFindResource(templateKey) as DataTemplate;
			}

			return null;
		}
	}
}
