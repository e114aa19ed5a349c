/*
 * Finds the nearest ancestor of a DependencyObject that is of type T and passes a predicate,
 * climbing one parent at a time. All overloads end in the three-argument version. That version
 * uses the visual tree for Visual nodes and the logical tree for the rest, so one climb can pass
 * from one tree into the other. It never tests the starting object itself; TryFindSelfOrAncestor
 * checks that object first.
 */
using System;
using System.Windows;
using System.Windows.Media;
namespace Ellemex.Duplicate
{
    public static class DependencyObjectExtensions
    {
        // TryFindAncestor<T> 関数: 指定されたDependencyObject の祖先に対して、指定された型と検索条件を満たすオブジェクトを検索する
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            // The always-true predicate makes this return the first ancestor of type T.
            return DependencyObjectExtensions.TryFindAncestor<T>(item, (T x) => true);
        }

        // TryFindAncestor<T> 関数: 指定されたDependencyObject の祖先に対して、指定された型と検索条件を満たすオブジェクトを検索する
        public static T TryFindAncestor<T>(this DependencyObject item, Predicate<T> match) where T : DependencyObject
        {
            return DependencyObjectExtensions.TryFindAncestor<T>(item, null, match);
        }

        // TryFindAncestor<T> 関数: 指定されたDependencyObject の祖先に対して、指定された型と検索条件を満たすオブジェクトを検索する
        public static T TryFindAncestor<T>(this DependencyObject item, DependencyObject commonAncestor, Predicate<T> match) where T : DependencyObject
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            // The parent is taken before any test, so the starting item can never be the match.
            while (item != null)
            {
                if (item is Visual)
                {
                    item = VisualTreeHelper.GetParent(item);
                }
                else
                {
                    item = LogicalTreeHelper.GetParent(item);
                }
                // 共通の祖先に到達した場合はnullを返す
                if (item == commonAncestor)
                {
                    return default(T);
                }
                // 指定された型に変換可能で、検索条件を満たす場合はそのオブジェクトを返す
                T t = item as T;
                if (t != null && match(t))
                {
                    return t;
                }
            }
            return default(T);
        }

        // TryFindSelfOrAncestor<T> 関数: 指定されたDependencyObject 自身または祖先に対して、指定された型を満たすオブジェクトを検索する
        public static T TryFindSelfOrAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            // 自身が型Tに変換可能な場合はそれを返す
            T t = item as T;
            if (t != null)
            {
                return t;
            }
            // それ以外の場合は祖先を検索する
            return item.TryFindAncestor<T>();
        }
    }
}
