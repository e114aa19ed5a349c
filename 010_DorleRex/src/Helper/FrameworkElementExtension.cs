/*
 * Searches the WPF visual tree around an element: upward for an ancestor, downward depth-first for
 * one or all descendants, matched by Name or by exact runtime type, and also finds an adorner of a
 * given type. Each search appears twice, once as an extension method and once as a plain static
 * method taking the same arguments in reverse order. The upward searches begin at the parent, not
 * at the element itself, except FindAncestorByType. Most searches give up as soon as they meet a
 * visual that is not a FrameworkElement.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DorleRex.Helper
{
    public static class FrameworkElementExtension
    {
        /// <summary>
        /// 向前搜索父对象，若为null则说明无父对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static FrameworkElement FindParentByName(this FrameworkElement obj, string name)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;
            FrameworkElement element;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                element = parent as FrameworkElement;

                if (element == null)
                    return null;

            } while (element.Name != name);

            return element;
        }
        /// <summary>
        /// 向后搜索子对象，若为null则说明无子对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static FrameworkElement FindChildByName(this FrameworkElement obj, string name)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return null;

                if (element.Name == name)
                    return element;
                else
                {
                    FrameworkElement child = FindChildByName(element, name);
                    if (child != null)
                        return child;
                }
            }

            return null;
        }
        /// <summary>
        /// 向后搜索父对象，若为null则说明无父对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static FrameworkElement FindParentByType(this FrameworkElement obj, Type type)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;
            FrameworkElement element;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                element = parent as FrameworkElement;

                if (element == null)
                    return null;

            } while (element.GetType() != type);

            return element;
        }
        /// <summary>
        /// 向前搜索子对象，若为null则说明无子对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static FrameworkElement FindChildByType(this FrameworkElement obj, Type type)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return null;

                if (element.GetType() == type)
                    return element;
                else
                {
                    FrameworkElement child = FindChildByType(element, type);
                    if (child != null)
                        return child;
                }
            }

            return null;
        }

        /// <summary>
        /// 在指定根节点下向前获取所有指定名称的节点
        /// </summary>
        /// <param name="obj">要寻找的根节点</param>
        /// <param name="name">根节点下所有指定名称的节点</param>
        /// <returns></returns>
        public static List<FrameworkElement> FindChildsByName(this FrameworkElement obj, string name)
        {
            if (obj == null)
                return null;

            List<FrameworkElement> childList = new List<FrameworkElement>();

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return childList;

                if (element.Name == name)
                    childList.Add(element);
                else
                {
                    var findList = FindChildsByName(element, name);

                    foreach (FrameworkElement tmp in findList)
                    {
                        childList.Add(tmp);
                    }
                }
            }

            return childList;
        }

        /// <summary>
        /// 获取指定Adorner
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Adorner GetAdornerFromType(this FrameworkElement obj, Type type)
        {
            if (obj == null)
                return null;

            var layer = AdornerLayer.GetAdornerLayer(obj);
            if (layer == null)
                return null;

            var adorners = layer.GetAdorners(obj);
            if (adorners == null)
                return null;

            foreach (var a in adorners)
            {
                if (a.GetType() == type)
                {
                    return a;
                }
            }
            return null;
        }


        /// <summary>
        /// 向后搜索父对象，若为null则说明无父对象
        /// </summary>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static FrameworkElement FindParentFromName(string name, FrameworkElement obj)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;
            FrameworkElement element;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                element = parent as FrameworkElement;

                if (element == null)
                    return null;

            } while (element.Name != name);

            return element;
        }
        /// <summary>
        /// 向前搜索子对象，若为null则说明无子对象
        /// </summary>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static FrameworkElement FindChildFromName(string name, FrameworkElement obj)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return null;

                if (element.Name == name)
                    return element;
                else
                {
                    FrameworkElement child = FindChildFromName(name, element);
                    if (child != null)
                        return child;
                }
            }

            return null;
        }

        /// <summary>
        /// 向后搜索父对象，若为null则说明无父对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static FrameworkElement FindParentFromType(Type type, FrameworkElement obj)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;
            FrameworkElement element;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                element = parent as FrameworkElement;

                if (element == null)
                    return null;

            } while (element.GetType() != type);

            return element;
        }

        /// <summary>
        /// Unlike the other upward searches, this one checks the starting object itself first,
        /// matches subclasses of T, and passes through ancestors that are not FrameworkElements.
        /// Returns null only at the top of the tree.
        /// </summary>
        public static T FindAncestorByType<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            while (dependencyObject != null)
            {
                T targetChild = dependencyObject as T;
                if (targetChild != null)
                {
                    return targetChild;
                }
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            return null;  
        }

        /// <summary>
        /// 向前搜索子对象，若为null则说明无子对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static FrameworkElement FindChildFromType(Type type, FrameworkElement obj)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return null;

                if (element.GetType() == type)
                    return element;
                else
                {
                    FrameworkElement child = FindChildFromType(type, element);
                    if (child != null)
                        return child;
                }
            }

            return null;
        }

        /// <summary>
        /// 在指定根节点下向前获取所有指定名称的节点
        /// </summary>
        /// <param name="name">要寻找的根节点</param>
        /// <param name="obj">根节点下所有指定名称的节点</param>
        /// <returns></returns>
        public static List<FrameworkElement> FindChildsFromName(string name, FrameworkElement obj)
        {
            if (obj == null)
                return null;

            List<FrameworkElement> childList = new List<FrameworkElement>();

            DependencyObject parent = obj;

            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

                if (element == null)
                    return childList;

                if (element.Name == name)
                    childList.Add(element);
                else
                {
                    var findList = FindChildsFromName(name, element);

                    foreach (FrameworkElement tmp in findList)
                    {
                        childList.Add(tmp);
                    }
                }
            }

            return childList;
        }

        // 从指定类型中递归向上找指定类型控件
        public static DependencyObject FindParentFromType<T>(DependencyObject obj, int maxLoop)
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;
            FrameworkElement element;
            do
            {
                maxLoop -= 1;
                if (maxLoop < 0)
                    return null;

                parent = VisualTreeHelper.GetParent(parent);
                element = parent as FrameworkElement;

                if (element == null)
                    return null;

            } while (!(element is T));

            return element;
        }
    }
}
