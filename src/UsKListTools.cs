/*
 * Keeps an ordered list of distinct strings behind a fluent interface where each mutator returns
 * the same instance for chaining. ToStringU joins the entries in insertion order, and ToList hands
 * out the live internal list.
 */
#region

using System.Collections.Generic;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    ///     List的两个快捷操作方案
    /// </summary>
    public class UsKListTools
    {
        private List<string> Lis;

        public UsKListTools()
        {
            Lis = new List<string>();
        }

        /// <summary>
        ///     添加
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public UsKListTools AddString(string key)
        {
            // Contains uses ordinal, case-sensitive equality, so "a" and "A" are both kept, and
            // null can be added once.
            if (!Lis.Contains(key))
            {
                Lis.Add(key);
            }

            return this;
        }

        /// <summary>
        ///     刪除
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public UsKListTools DeleteString(string key)
        {
            if (Lis.Contains(key))
            {
                // Remove deletes only the first matching entry.
                Lis.Remove(key);
            }

            return this;
        }

        /// <summary>
        ///     清空
        /// </summary>
        /// <returns></returns>
        public UsKListTools Clear()
        {
            Lis.Clear();
            return this;
        }

        /// <summary>
        ///     转换
        /// </summary>
        /// <param name="split"></param>
        /// <returns></returns>
        public string ToStringU(string split = ",")
        {
            var sR = "";
            for (var i = 0; i < Lis.Count; i++)
            {
                var item = Lis[i];
                // The separator depends on whether the running result is empty, not on the index.
                // So leading empty or null entries add no separator: ["", "a", "b"] with "," gives
                // "a,b".
                if (string.IsNullOrEmpty(sR))
                {
                    sR = item;
                }
                else
                {
                    sR = sR + split + item;
                }
            }

            return sR;
        }

        /// <summary>
        ///     返回list
        /// </summary>
        public List<string> ToList()
        {
            // Returns the internal list itself, so changes made through it bypass the duplicate
            // check in AddString.
            return Lis;
        }
    }
}
