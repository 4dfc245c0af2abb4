/*
 * Holds list extensions; Shuffle reorders a list in place with a Fisher–Yates pass driven by
 * UnityEngine.Random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pi
{

    /// <summary>
    /// 擴充方法集。
    /// </summary>
    public static class ExtensionMethods
    {

        #region 排序擴充

        /// <summary>
        /// 亂數排序。
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;

            while (n > 1)
            {
                n--;
                // The int upper bound is exclusive, so k spans 0..n and an item may stay put;
                // lists of zero or one item are left unchanged.
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        #endregion

    }
}
