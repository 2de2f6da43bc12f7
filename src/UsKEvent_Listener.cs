/*
 * Subscribes to a keyword through UsKEventTools on construction and re-raises each received
 * message as the OnReceive event. Dispose unsubscribes.
 */
using System;
using System.Threading.Tasks;

namespace RallaNex.BrateBex
{
    // 事件监听器（ViewModel 或控件）
    public class UsKEvent_Listener : IDisposable
    {
        public event UsKEvent_Listener_Handler OnReceive;
        private string _keyword;
        private Func<object, Task> handler;
        public UsKEvent_Listener(string keyword)
        {

            _keyword = keyword;
            handler = async (message) =>
            {
                {
                    OnReceive?.Invoke(message);
                    await Task.Delay(0);
                }
            };
            UsKEventTools.AddEventListener(_keyword, this, handler);
        }

        /// <summary>
        /// Removal passes the same keyword, instance and delegate that were stored at construction.
        /// </summary>
        public void Dispose() => UsKEventTools.RemoveEventListener(_keyword, this, handler);
    }
}
