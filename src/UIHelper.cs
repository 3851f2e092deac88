/*
 * Searches a WPF visual tree through VisualTreeHelper. FindVisualParent climbs from an element to
 * its nearest ancestor of a given type. FindChild descends depth-first to the first descendant of
 * a type, optionally with a given Name.
 */
using System.Windows;
using System.Windows.Media;

namespace Object_Desktop_Manager
{
    public static class UIHelper
    {
        /// <summary>
        /// The starting element itself is never returned; recursion stops at the first matching
        /// ancestor, or at the root with null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            if (parentObject is T parent) return parent;
            return FindVisualParent<T>(parentObject);
        }

        public static T FindChild<T>(DependencyObject parent, string childName)
      where T : DependencyObject

        {
            // Children are visited in index order, and each subtree is finished before the next
            // sibling, so the first match in that order wins.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // Elements that are not of type T, and a T whose name does not match, are searched
                // further, so a matching T nested inside another T is found.
                if (!(child is T t))
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }

                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else
                {
                    // With no name given, the first T reached is returned.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
