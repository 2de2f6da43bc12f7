/*
 * Two demo routines send messages on the key_system_user key. The first attaches two listener
 * objects that print what they receive, notifies twice, disposes the second listener and notifies
 * once more. The second registers a named async handler and an inline one through the V2 tools,
 * notifies, removes the named handler by the Guid it was given, then notifies again.
 */
using System;
using System.Threading.Tasks;

namespace RallaNex.BrateBex
{
    public class UsKEvent_Demo
    {
        public async static Task Main_Test1()
        {
            UsKEvent_Listener listener_1 = new UsKEvent_Listener(UsKEvent_Key.key_system_user);
            listener_1.OnReceive += (e) =>
            {
                Console.WriteLine($"Receive >>>>>1 : {e}");
            };
            UsKEvent_Listener listener_2 = new UsKEvent_Listener(UsKEvent_Key.key_system_user);
            listener_2.OnReceive += (e) =>
            {
                Console.WriteLine($"Receive >>>>>2 : {e}");
            };
            await UsKEventTools.NotifyAsync(UsKEvent_Key.key_system_user, "Call 1");
            await UsKEventTools.NotifyAsync(UsKEvent_Key.key_system_user, "Call 2");
            // Disposed between notifications, so "Call 3" is sent while only listener_1 remains
            // undisposed.
            listener_2.Dispose();
            await UsKEventTools.NotifyAsync(UsKEvent_Key.key_system_user, "Call 3");
        }
        static async Task onTest(object message)
        {
            // Task.Delay(0) returns an already-completed task.
            await Task.Delay(0);
            Console.WriteLine($"Receive v2 >>>>>1 : {message}");
        }
        public async static Task Main_Test2()
        {
            // The Guid is kept because RemoveEventListener below needs it along with the key.
            Guid guid = UsKEventV2Tools.AddEventListener(UsKEvent_Key.key_system_user, onTest);

            // The returned Guid is discarded, so this handler cannot be removed here.
            UsKEventV2Tools.AddEventListener(UsKEvent_Key.key_system_user, async (msg) =>
            {
                await Task.Delay(0);
                Console.WriteLine($"Receive v2 >>>>>2 : {msg}");
            });

            await UsKEventV2Tools.NotifyAsync(UsKEvent_Key.key_system_user, $"Call v2 ");
            UsKEventV2Tools.RemoveEventListener(UsKEvent_Key.key_system_user, guid);
            await UsKEventV2Tools.NotifyAsync(UsKEvent_Key.key_system_user, $"Call v2");
        }
    }
}
