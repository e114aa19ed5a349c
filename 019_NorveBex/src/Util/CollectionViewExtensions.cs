/*
 * Helpers for WPF collection views. They build a filtered or plain view over any sequence through
 * a new CollectionViewSource, turn an enum type into a list of boxed values, map an item or a flat
 * item index to its top-level group, move the current item with a fallback, and test for null or
 * empty. The methods share no state; each call works only on what is passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace NorveBex.Util
{
    public static class CollectionViewExtensions
    {
        /// <summary>
        /// 指定されたコレクションの <see cref="ICollectionView"/> を生成し、指定された検査を適用します。
        /// </summary>
        /// <param name="collectionSource">このメソッドによって拡張する、<see cref="IEnumerable"/> 型の自身のインスタンス。</param>
        /// <param name="filter">コレクションビュー上の要素を検査する述語。</param>
        /// <returns>指定されたコレクション用のデフォルトのビューである、<see cref="ICollectionView"/>。</returns>
        public static ICollectionView CreateView(this IEnumerable collectionSource, Predicate<object> filter)
        {
            // Builds the plain view first, then hides every item for which filter returns false.
            var result = CreateView(collectionSource);
            result.Filter = filter;
            return result;
        }

        /// <summary>
        /// 指定されたコレクションの <see cref="ICollectionView"/> を生成します。
        /// </summary>
        /// <param name="collectionSource">このメソッドによって拡張する、<see cref="IEnumerable"/> 型の自身のインスタンス。</param>
        /// <returns>指定されたコレクション用のデフォルトのビューである、<see cref="ICollectionView"/>。</returns>
        public static ICollectionView CreateView(this IEnumerable collectionSource)
        {
            // No grouping is set up here, so the group helpers below need views that a caller has
            // given group descriptions.
            var source = new CollectionViewSource()
            {
                Source = collectionSource,
            };
            return source.View;
        }

        /// <summary>
        /// 列挙体からリストを生成します。
        /// </summary>
        /// <param name="enumType">列挙体の型。</param>
        /// <returns>列挙体の値を <see cref="object"/> として格納しているリスト。</returns>
        /// <exception cref="ArgumentNullException">
        /// enumType が <c>null</c> です。
        /// </exception>
        public static List<object> CreateListFromEnum(Type enumType)
        {
            // A null type is rejected, but a non-enum type is not: it gets an empty list instead.
            if (enumType == null) { throw new ArgumentNullException(nameof(enumType)); }

            if (enumType.IsEnum)
            {
                var tempList = new List<object>();

                // Enum.GetValues yields the values boxed as the enum type, sorted by underlying
                // value rather than by declaration order.
                foreach (var value in Enum.GetValues(enumType))
                {
                    tempList.Add(value);
                }

                return tempList;
            }
            else
            {
                return new List<object>();
            }
        }

        /// <summary>
        /// 現在選択されているアイテムから、属しているグループを返します。
        /// </summary>
        /// <param name="view">Viewのインスタンス。</param>
        /// <param name="currentItem">現在選択されているアイテム。</param>
        /// <returns>現在選択されているアイテムが属しているグループ。</returns>
        public static CollectionViewGroup GetGroupFromCurrentItem(this ICollectionView view, object currentItem)
        {
            // A null view or item returns null without touching the groups.
            if (view != null
             && currentItem != null)
            {
                // Only the first group description names the group, at level 0 with the current
                // culture, so the view needs at least one description.
                var groupName = view.GroupDescriptions[0].GroupNameFromItem(currentItem, 0, System.Globalization.CultureInfo.CurrentCulture);
                // Compares with Equals against top-level groups only and returns null when none
                // matches; nested subgroups are not searched.
                return view.Groups.Cast<CollectionViewGroup>().FirstOrDefault(group => group.Name.Equals(groupName));
            }

            return null;
        }

        /// <summary>
        /// 現在選択されているアイテムのインデックスから、属しているグループのインデックスを返します。
        /// </summary>
        /// <param name="view">Viewのインスタンス。</param>
        /// <param name="itemIndex">現在選択されている ItemsSource のインデックス。</param>
        /// <returns>現在選択されているアイテムが属しているグループのインデックス。</returns>
        public static int GetGroupIndexFromItemIndex(this ICollectionView view, int itemIndex)
        {
            if (view != null)
            {
                // Walks the top-level groups in order, subtracting each group's ItemCount until
                // itemIndex falls inside one. Example: counts 3, 2, 4 and itemIndex 4 give 4 - 3 =
                // 1, which is below 2, so the result is 1.
                int groupIndex = 0;
                // アイテム数を計算していき、そのグループに属しているかを探す
                foreach (CollectionViewGroup group in view.Groups)
                {
                    if (itemIndex < group.ItemCount)
                    {
                        return groupIndex;
                    }

                    groupIndex += 1;
                    itemIndex -= group.ItemCount;
                }
            }

            // Reached for a null view or an index at or past the total count, e.g. 9 with counts
            // 3, 2, 4.
            return -1;
        }

        /// <summary>
        /// 指定された項目を CurrentItem に設定します。
        /// 指定された項目がコレクション内に存在しない場合は、先頭の項目を CurrentItem に設定します。
        /// </summary>
        /// <param name="view">自身のインスタンス。</param>
        /// <param name="item">CurrentItem にしたい値。</param>
        public static void MoveCurrentToItemOrFirst(this ICollectionView view, object item)
        {
            // Unlike the group helpers, a null view throws here instead of returning quietly.
            if (view == null) { throw new ArgumentNullException(nameof(view)); }

            // A null item, or one the view does not contain, moves to the first item instead.
            if (item != null && view.Contains(item))
            {
                view.MoveCurrentTo(item);
            }
            else
            {
                view.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// 指定したビューが <b>null</b> または空かを検査します。
        /// </summary>
        /// <param name="self">自身のインスタンス。</param>
        /// <returns>指定したビューが <b>null</b> または空の場合は <b>true</b>。それ以外の場合は <b>false</b>。</returns>
        public static bool IsNullOrEmpty(this ICollectionView self) => self == null || self.IsEmpty;
    }
}
