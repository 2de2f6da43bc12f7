/*
 * Keeps a process-wide registry of async handlers grouped by keyword, each stored under a fresh
 * Guid that AddEventListener returns and that RemoveEventListener needs, with the same keyword, to
 * unregister it. NotifyAsync starts all handlers for a keyword on the thread pool at once and
 * completes when they have all finished. Each method catches and logs its own exceptions rather
 * than throwing them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    public class UsKEventV2Tools
    {
        // 增強型事件管理器
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<Guid, Func<object, Task>>> _advancedListeners = new ConcurrentDictionary<string, ConcurrentDictionary<Guid, Func<object, Task>>>();

        // 強化監聽方法：支持非同步調用
        public static Guid AddEventListener(string keyword, Func<object, Task> handler)
        {
            var id = Guid.NewGuid();
            try
            {
                // GetOrAdd creates the keyword's inner dictionary on first use. A null keyword
                // throws here and is only logged, so the Guid returned below is then not
                // registered.
                var handlers = _advancedListeners.GetOrAdd(keyword, _ => new ConcurrentDictionary<Guid, Func<object, Task>>());
                handlers[id] = handler;
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog(KRS_Standard_Model.advancedSubscriptionAndPush + MethodBase.GetCurrentMethod().Name, ex, LogType.UsException);
            }
            return id;
        }

        // 移除監聽
        public static bool RemoveEventListener(string keyword, Guid id)
        {
            try
            {
                if (_advancedListeners.TryGetValue(keyword, out var handlers))
                {
                    return handlers.TryRemove(id, out _);
                }
                return false;
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog(KRS_Standard_Model.advancedSubscriptionAndPush + MethodBase.GetCurrentMethod().Name, ex, LogType.UsException);

                return false;
            }
        }

        // 非同步廣播事件
        public static async Task NotifyAsync(string keyword, object message)
        {
            try
            {
                if (_advancedListeners.TryGetValue(keyword, out var handlers))
                {
                    var tasks = new List<Task>();

                    // 並行執行所有處理器
                    var handlerArray = handlers.ToArray();
                    // Handlers are started from a ToArray snapshot, so ones added or removed
                    // during this call don't affect this round. Walking the snapshot from its end
                    // sets no real order, since dictionary order is undefined.
                    for (int i = handlerArray.Length - 1; i >= 0; i--)
                    {
                        var handler = handlerArray[i];
                        tasks.Add(Task.Run(() => handler.Value?.Invoke(message)));
                    }

                    // A failing handler faults WhenAll; the await rethrows one of its exceptions,
                    // which the catch below logs.
                    await Task.WhenAll(tasks).ConfigureAwait(false);

                }

            }
            catch (Exception ex)
            {

                UsKFileLogTools.AddLog(KRS_Standard_Model.advancedSubscriptionAndPush + MethodBase.GetCurrentMethod().Name, ex, LogType.UsException);
            }
        }
    }
}
