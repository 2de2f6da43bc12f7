using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// Same API as V2, but handlers are wrapped into synchronous actions and run one after another;
    /// the caller's thread waits for each one, which runs on the thread pool.
    /// </summary>
    public class UsKEventV3Tools
    {
        // 增強型事件管理器
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<Guid, Action<object>>> _advancedListeners = new ConcurrentDictionary<string, ConcurrentDictionary<Guid, Action<object>>>();

        // 強化監聽方法：支持非同步調用
        public static Guid AddEventListener(string keyword, Func<object, Task> handler)
        {
            var id = Guid.NewGuid();
            try
            {
                Action<object> tCreateAction = new Action<object>(obj =>
                {
                    try
                    {
                        // Blocks until the async handler finishes, so NotifyAsync returns only
                        // after every handler has completed. The handler runs on the thread pool,
                        // so its awaits don't wait for the blocked caller's context.
                        Task.Run(() => handler.Invoke(obj)).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        // A failing handler is logged inside its wrapper, so it never stops the
                        // remaining handlers in NotifyAsync.
                        UsKFileLogTools.AddLog(KRS_Standard_Model.advancedSubscriptionAndPush + MethodBase.GetCurrentMethod().Name, ex, LogType.UsException);
                    }
                }
               );

                var handlers = _advancedListeners.GetOrAdd(keyword, _ => new ConcurrentDictionary<Guid, Action<object>>());
                handlers[id] = tCreateAction;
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
                    // Enumerating a ConcurrentDictionary does not throw if handlers are added or
                    // removed during the loop, but such changes may or may not be seen.
                    foreach (var i in handlers)
                    {
                        i.Value?.Invoke(message);
                    }
                }
                // Keeps the method awaitable even though all work above is synchronous.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog(KRS_Standard_Model.advancedSubscriptionAndPush + MethodBase.GetCurrentMethod().Name, ex, LogType.UsException);
            }
        }
    }
}
