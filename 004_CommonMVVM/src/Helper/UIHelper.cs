/*
 * Finds elements by type or by name. The FindChild overloads search descendants depth-first, and
 * the FindParent overloads climb through GetParent. None of them tests the starting element
 * itself, and each returns null for a null start or when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Walks the visual tree up and down.
    /// </summary>
    public static class UIHelper
    {
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            // Depth-first: the first child's whole subtree is searched before the second child, so
            // the match returned may lie deeper than one under a later sibling.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // A child of type T is returned without searching below it.
                var found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public static FrameworkElement FindChild(DependencyObject parent, string childName)
        {
            if (parent == null)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // The name is compared exactly, case included, and only FrameworkElements are
                // tested.
                if (child is FrameworkElement element && element.Name == childName)
                {
                    return element;
                }

                var found = FindChild(child, childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = GetParent(child);
            // The climb starts at the parent, so the child itself is never returned even when it
            // is a T.
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }

            return parent as T;
        }

        public static FrameworkElement FindParent(DependencyObject child, string parentName)
        {
            var parent = GetParent(child);
            while (parent != null && !(parent is FrameworkElement element && element.Name == parentName))
            {
                parent = GetParent(parent);
            }

            return parent as FrameworkElement;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            // Visuals and Visual3Ds climb the visual tree. Other objects, such as content elements
            // inside text, use their logical parent.
            return child is Visual || child is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(child)
                : LogicalTreeHelper.GetParent(child);
        }
    }
}
