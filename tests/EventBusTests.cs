/*
 * Tests three event buses and the demo that drives them. UsKEventTools delivers by keyword to
 * listeners registered with a target, holds the target weakly and keeps going past a failing
 * listener. UsKEvent_Listener wraps one subscription that Dispose ends. UsKEventV2Tools registers
 * handlers under Guid ids that remove them. UsKEventV3Tools awaits its handlers one after another
 * without resuming on the caller's context. Every test uses a fresh keyword, so listeners left on
 * the static buses by other tests are never reached.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class EventBusTests
    {
        /// <summary>
        /// A GUID suffix makes each keyword unique, keeping this test's listeners apart from any
        /// other's on the shared bus.
        /// </summary>
        private static string NewKeyword() => "test_" + Guid.NewGuid().ToString("N");

        [Fact]
        public async Task ListenersReceiveUntilDisposed()
        {
            var keyword = NewKeyword();
            var received = new ConcurrentQueue<string>();
            var first = new UsKEvent_Listener(keyword);
            first.OnReceive += m => received.Enqueue("1:" + m);
            var second = new UsKEvent_Listener(keyword);
            second.OnReceive += m => received.Enqueue("2:" + m);

            // Each NotifyAsync is awaited, so delivery for "a" is done before second is disposed.
            await UsKEventTools.NotifyAsync(keyword, "a");
            second.Dispose();
            await UsKEventTools.NotifyAsync(keyword, "b");
            // A keyword nobody listens to must complete without error and reach no one.
            await UsKEventTools.NotifyAsync(NewKeyword(), "nobody");

            // Sorted, because only the set of receipts is asserted, not their order. "2:b" is
            // absent because second was disposed before "b".
            Assert.Equal(new[] { "1:a", "1:b", "2:a" }, received.OrderBy(s => s));
            // Keeps first reachable through every notify, so it cannot be collected and miss "b".
            GC.KeepAlive(first);
        }

        [Fact]
        public async Task AFailingListenerDoesNotStopTheOthers()
        {
            var target = new object();
            var received = 0;
            // Twelve rounds, each with a new keyword. The throwing listener is registered first
            // and throws synchronously; a count of 12 means the one after it ran every time.
            for (var i = 0; i < 12; i++)
            {
                var keyword = NewKeyword();
                UsKEventTools.AddEventListener(keyword, target, m => throw new InvalidOperationException("listener fails"));
                UsKEventTools.AddEventListener(keyword, target, m => { Interlocked.Increment(ref received); return Task.CompletedTask; });
                await UsKEventTools.NotifyAsync(keyword, "a");
            }
            Assert.Equal(12, received);
        }

        [Fact]
        public void ATargetKnownOnlyToTheBusIsCollected()
        {
            // Registration happens in a separate, non-inlined method so no local in this frame
            // still holds the target when the collections run.
            var target = RegisterAndForget();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(target.IsAlive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference RegisterAndForget()
        {
            var target = new object();
            UsKEventTools.AddEventListener(NewKeyword(), target, m => Task.CompletedTask);
            return new WeakReference(target);
        }

        [Fact]
        public async Task V2ReachesEveryHandlerUntilRemoved()
        {
            var keyword = NewKeyword();
            var received = new ConcurrentQueue<string>();
            // Each registration returns its own non-empty Guid. RemoveEventListener answers true
            // only for an id it knows, so a random one gives false.
            var id1 = UsKEventV2Tools.AddEventListener(keyword, m => { received.Enqueue("1:" + m); return Task.CompletedTask; });
            var id2 = UsKEventV2Tools.AddEventListener(keyword, m => { received.Enqueue("2:" + m); return Task.CompletedTask; });
            Assert.NotEqual(Guid.Empty, id1);
            Assert.NotEqual(id1, id2);

            await UsKEventV2Tools.NotifyAsync(keyword, "a");
            Assert.True(UsKEventV2Tools.RemoveEventListener(keyword, id1));
            await UsKEventV2Tools.NotifyAsync(keyword, "b");

            Assert.Equal(new[] { "1:a", "2:a", "2:b" }, received.OrderBy(s => s));
            Assert.False(UsKEventV2Tools.RemoveEventListener(keyword, Guid.NewGuid()));
        }

        [Fact]
        public async Task V3RunsHandlersOneAfterAnotherAndPastAThrowingOne()
        {
            var keyword = NewKeyword();
            int running = 0, most = 0, finished = 0;
            // running counts handlers inside at once and most records its peak. A peak of 1 means
            // no two handlers overlapped, even across the 30 ms delay.
            Func<object, Task> handler = async m =>
            {
                var now = Interlocked.Increment(ref running);
                InterlockedMax(ref most, now);
                await Task.Delay(30);
                Interlocked.Decrement(ref running);
                Interlocked.Increment(ref finished);
            };
            UsKEventV3Tools.AddEventListener(keyword, handler);
            // Sits between working handlers. finished reaching 3 right after the await shows the
            // later ones still ran and that NotifyAsync completes only after all of them.
            UsKEventV3Tools.AddEventListener(keyword, m => throw new InvalidOperationException("handler fails"));
            UsKEventV3Tools.AddEventListener(keyword, handler);
            UsKEventV3Tools.AddEventListener(keyword, handler);

            await UsKEventV3Tools.NotifyAsync(keyword, "a");

            Assert.Equal(3, finished);
            Assert.Equal(1, most);
        }

        [Fact]
        public void V3NotifyDoesNotWaitForTheBlockedCallersContext()
        {
            // finished is a plain int because the single handler runs only once.
            var keyword = NewKeyword();
            var finished = 0;
            UsKEventV3Tools.AddEventListener(keyword, async m => { await Task.Delay(10); finished++; });
            // Like a UI thread that is busy in NotifyAsync: what is posted to its context never runs.
            var caller = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UnpumpedContext());
                // Blocks this thread on the result while its context drops every Post. If
                // NotifyAsync resumed on the captured context it could never finish, and Join
                // would fail after 10 s.
                UsKEventV3Tools.NotifyAsync(keyword, "a").GetAwaiter().GetResult();
            }) { IsBackground = true };
            caller.Start();
            Assert.True(caller.Join(10000));
            Assert.Equal(1, finished);
        }

        private class UnpumpedContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { }
        }

        /// <summary>
        /// Retries the compare-exchange until target already holds at least value or the swap
        /// succeeds against the value just read.
        /// </summary>
        private static void InterlockedMax(ref int target, int value)
        {
            int seen;
            while ((seen = target) < value && Interlocked.CompareExchange(ref target, value, seen) != seen) { }
        }

        [Fact]
        public async Task DemosPrintTheirReceipts()
        {
            // Console.Out is process-wide, so the original writer is put back in finally even when
            // a demo fails.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                await UsKEvent_Demo.Main_Test1();
                await UsKEvent_Demo.Main_Test2();
            }
            finally
            {
                Console.SetOut(console);
            }
            var text = output.ToString();
            // Listener 2 is expected to get Calls 1 and 2 but not 3. In the v2 part, handler 1
            // receives once and handler 2 twice.
            foreach (var receipt in new[] { "1 : Call 1", "2 : Call 1", "1 : Call 2", "2 : Call 2", "1 : Call 3" })
                Assert.Contains("Receive >>>>>" + receipt, text);
            Assert.DoesNotContain("Receive >>>>>2 : Call 3", text);
            Assert.Single(Regex.Matches(text, "Receive v2 >>>>>1 : Call v2"));
            Assert.Equal(2, Regex.Matches(text, "Receive v2 >>>>>2 : Call v2").Count);
        }
    }

    [Collection("Language")]
    public class LanguageBroadcastTests
    {
        [Fact]
        public async Task OnlyARealChangeOfLanguageIsBroadcast()
        {
            var set = KLanguageSet.GetInstance();
            set.SetLanguage(KLanguage_Type.Chinese_PRC);
            var received = new ConcurrentQueue<object>();
            // Listens on KLanguageSet_Basic.key_system_languanesync, the keyword the language
            // change is sent on.
            var listener = new UsKEvent_Listener(KLanguageSet_Basic.key_system_languanesync);
            listener.OnReceive += m => received.Enqueue(m);
            try
            {
                // None of the next three calls may broadcast: setting the language already in
                // force, setting the default, then setting English once English is the default.
                set.SetLanguage(KLanguage_Type.Chinese_PRC);
                set.SetDefalutLanguage(KLanguage_Type.English);
                set.SetLanguage(KLanguage_Type.English);
                Assert.Empty(received);

                set.SetLanguage(KLanguage_Type.Chinese_PRC);
                // Switching back to Chinese_PRC sends exactly one message, and its payload is the
                // new KLanguage_Type value itself.
                Assert.True(await TestSupport.Eventually(() => received.Count == 1));
                Assert.Equal(KLanguage_Type.Chinese_PRC, received.Single());
            }
            finally
            {
                // The listener is disposed before the reset, so the reset's own broadcast goes
                // unrecorded.
                listener.Dispose();
                set.SetLanguage(KLanguage_Type.Chinese_PRC);
            }
        }
    }
}
