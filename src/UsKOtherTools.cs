/*
 * Two list helpers: one cuts a list into consecutive chunks of a fixed size, the other merges the
 * public properties of several objects into one name-to-value dictionary, where the first object
 * to supply a name wins.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    ///     其他小功能杂项
    /// </summary>
    public class UsKOtherTools
    {
        /// <summary>
        ///     按照每份的数量对List进行拆分成一个合并的List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="splitonenum"></param>
        /// <returns></returns>
        public static List<List<T>> UsK_SplitList<T>(List<T> list, int splitonenum)
        {
            var listGroup = new List<List<T>>();
            var subList = new List<T>();
            // A chunk closes when it reaches splitonenum items or at the last element, so 7 items
            // with size 3 give chunks of 3, 3 and 1. An empty list gives an empty result, and a
            // size of 0 throws DivideByZeroException.
            for (var j = 0; j < list.Count; j++)
            {
                subList.Add(list[j]);
                if ((j + 1) % splitonenum == 0 || j + 1 == list.Count)
                {
                    listGroup.Add(subList);
                    //需要把subList重新实例化 不然会使用原来的subList
                    subList = new List<T>();
                }
            }

            return listGroup;
        }

        /// <summary>
        ///     转换对象
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, object> UsKGetCombineObject(List<object> obj)
        {
            var dicResult = new Dictionary<string, object>();
            var key = "";
            for (var i = 0; i < obj.Count; i++)
            {
                var item1 = obj[i];
                // Null entries contribute nothing.
                if (item1 == null) continue;
                var item1PIs = item1.GetType().GetProperties();
                foreach (var item_pi1 in item1PIs)
                {
                    key = item_pi1.Name;
                    var value = item_pi1.GetValue(item1, null);
                    // Names match case-sensitively, so "Id" and "ID" become separate keys. For a
                    // repeated name the earlier object's value is kept, even if it is null.
                    if (!dicResult.ContainsKey(key))
                    {
                        dicResult.Add(key, value);
                    }
                }
            }

            return dicResult;
        }
    }
}
