/*
 * Compares dot-separated version strings part by part as integers. Missing parts and parts that do
 * not parse count as 0. Blank strings rank below any non-blank one.
 */
namespace SelleVan.Common
{
    using System;
    
    /// <summary>
    /// 比较两个版本号大小的类
    /// </summary>
    public class VersionCompare
    {
        /// <summary>
        /// 比较两个版本号 a.b.c.d 大小
        /// </summary>
        /// <param name="v1">版本 a.b.c.d</param>
        /// <param name="v2">版本 e.f.g.h</param>
        /// <returns>
        /// v1 = v2: return 0
        /// v1 > v2: return 1
        /// v1 less v2: return -1
        /// </returns>
        public static int CompareVersion(string v1, string v2)
        {
            // Two blank versions are equal, and a blank version ranks below a non-blank one.
            if (string.IsNullOrWhiteSpace(v1) && string.IsNullOrWhiteSpace(v2))
                return 0;

            if (string.IsNullOrWhiteSpace(v1))
                return -1;

            if (string.IsNullOrWhiteSpace(v2))
                return 1;

            var arr1 = v1.Split('.');
            var arr2 = v2.Split('.');
            var maxLen = Math.Max(arr1.Length, arr2.Length);
            for (int i = 0; i < maxLen; i++)
            {
                int n1 = 0, 
                    n2 = 0;

                if (i < arr1.Length)
                {
                    // A failed parse leaves the part at 0, so "1.a" equals "1.0".
                    Int32.TryParse(arr1[i], out n1);
                }

                if (i < arr2.Length)
                {
                    Int32.TryParse(arr2[i], out n2);
                }

                if (n1 > n2)
                {
                    return 1;
                }

                if (n1 < n2)
                {
                    return -1;
                }
            }
            return 0;
        }
    }
}
