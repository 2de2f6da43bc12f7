namespace RallaNex.BrateBex
{
    /// <summary>Protect task from illegel access</summary>
    public interface IKUsSafeTools
    {
        /// <summary>
        /// Check count of given key.
        /// </summary>
        /// <param name="sKey">Key of count</param>
        /// <returns>true: safe, false: not safe</returns>
        bool UsSafe_GetCount(string sKey);
        /// <summary>Increment the count of given key.</summary>
        /// <param name="sKey">Key of count</param>
        void UsSafe_SetCountAdd(string sKey);
        /// <summary>Set maximum count.</summary>
        /// <param name="sGKey">Key of count</param>
        /// <param name="iCount">Maximum count</param>
        void UsSave_SetMaxCount(string sGKey, int iCount);
        /// <summary>clear count</summary>
        /// <param name="sKey">Key of count</param>
        void UsSafe_Clear(string sKey);
        /// <summary>Clear all count.</summary>
        void UsSafe_ClearAll();
    }
}
