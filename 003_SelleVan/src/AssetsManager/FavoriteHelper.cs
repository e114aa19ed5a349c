/*
 * Converts between FavoriteData and the FavoriteItem form kept for favorites, copying type, ID,
 * mark in/out and the sub-clip flag field by field. AddData and RemoveData convert the data and
 * pass it to IsItemExisted, which returns -1 for any input. GetFavoriteFiles returns null for an
 * Unknown type and an empty list otherwise, and IsExistInDatabase returns false.
 */
using System;
using System.Collections.Generic;

using SelleVan.Common;
using SelleVan.MediaAsset;
using SelleVan.AssetsManager.Serialization;
using MediaFile = SelleVan.AssetsManager.FileAsset;

namespace SelleVan.AssetsManager
{
    internal static class FavoriteHelper
    {
        internal static void AddData(FavoriteData data, bool allowRepeat)
        {
            if (data == null)
            {
                return;
            }

            FavoriteItem fileItem = ConvertToRawData(data);
            if (!allowRepeat)
            {
                IsItemExisted(fileItem, 0);
            }
        }

        internal static void RemoveData(FavoriteData data, int index)
        {
            if (data == null)
            {
                return;
            }

            FavoriteItem fileItem = ConvertToRawData(data);
            IsItemExisted(fileItem, index);
        }

        /// <summary>
        /// Callers null-check the result, which covers the Unknown case.
        /// </summary>
        internal static IList<FavoriteData> GetFavoriteFiles(FavoriteType type)
        {
            if (type == FavoriteType.Unknown)
            {
                return null;
            }

            return new List<FavoriteData>();
        }

        internal static bool IsExistInDatabase(FavoriteData data)
        {
            return false;
        }

        #region Private methods

        private static int IsItemExisted(FavoriteItem item, int index)
        {
            return -1;
        }

        /// <summary>
        /// The favorite's ID is stored as the item's DisplayName, and ConvertToFavoriteData maps it
        /// back the same way, so the two methods round-trip.
        /// </summary>
        private static FavoriteItem ConvertToRawData(FavoriteData data)
        {
            FavoriteItem item = new FavoriteItem();
            item.CategoryType = data.Type;
            item.DisplayName = data.ID;
            item.MarkIn = data.MarkIn;
            item.MarkOut = data.MarkOut;
            item.IsSubClip = data.IsSubClip;
            return item;
        }

        private static FavoriteData ConvertToFavoriteData(FavoriteItem item)
        {
            FavoriteData data = new FavoriteData();
            data.Type = item.CategoryType;
            data.ID = item.DisplayName;
            data.MarkIn = item.MarkIn;
            data.MarkOut = item.MarkOut;
            data.IsSubClip = item.IsSubClip;
            return data;
        }
        #endregion
    }
}
