/*
 * Tests host device information and the task helpers: a semaphore with an adjustable limit, a
 * single-job runner, a timer and a stopwatch. The device tests rebuild the expected values from
 * NetworkInterface and /etc/machine-id, so they pass only on a host that has that file. Where work
 * finishes on another thread, the task tests poll with Eventually instead of asserting at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void CpuIdIsTheMachineId()
        {
            // The CPU id is expected to equal the machine-id file's text with its line break
            // trimmed.
            Assert.Equal(File.ReadAllText("/etc/machine-id").Trim(), UsKDeviceTools.UsK_Get_CPU_ID());
        }

        [Fact]
        public void DefaultDeviceListsTheNonLoopbackInterfaces()
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToList();
            var macs = interfaces.Select(n => BitConverter.ToString(n.GetPhysicalAddress().GetAddressBytes()))
                .Where(m => m != "").ToList();
            var ips = interfaces.SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()).Where(a => a != "127.0.0.1").ToList();

            var device = UsKDeviceTools.GetDefault_Device();

            Assert.Equal(macs, device.lmac);
            Assert.Equal(ips, device.lip);
            // Each byte becomes two uppercase hex digits joined by dashes, the same form
            // BitConverter.ToString gives above.
            Assert.Equal("02-FC-00-0A-FF-01", UsKDeviceTools.UsK_P_Get_MAC_True(new byte[] { 0x02, 0xfc, 0x00, 0x0a, 0xff, 0x01 }));
        }
    }

    public class TaskToolsTests
    {
        [Fact]
        public void SemaphoreLetsAtMostTheMaximumIn()
        {
            // With limit 2, two zero-wait entries succeed and a third times out after 50 ms.
            var semaphore = new UsKSemaphoreSlim(2);
            Assert.True(semaphore.Wait(0));
            Assert.True(semaphore.Wait(0));
            Assert.False(semaphore.Wait(50));

            // Raising the limit to 3 admits one more caller at once, and a fourth is refused.
            semaphore.SetMaxConcurrency(3);
            Assert.True(semaphore.Wait(0));
            Assert.False(semaphore.Wait(0));

            // One release frees a slot, so the next zero-wait entry succeeds and three are inside
            // again.
            semaphore.Release();
            Assert.True(semaphore.Wait(0));

            // Lowering the limit to 1 lets one caller in once the three inside have left.
            semaphore.SetMaxConcurrency(1);
            for (var i = 0; i < 3; i++)
                semaphore.Release();
            Assert.True(semaphore.Wait(0));
            Assert.False(semaphore.Wait(0));
        }

        [Fact]
        public async Task SingleTaskRunnerRunsOneJobAtATimeAndKeepsItsResult()
        {
            // TryRun answers 0 when it starts the job and -1 while another job still runs. The
            // first job waits on gate, so the second call is refused.
            var runner = new UsKSingleTaskRunner("job");
            var gate = new TaskCompletionSource<bool>();
            Assert.Equal(0, runner.TryRun(() => gate.Task).result);
            Assert.Equal(-1, runner.TryRun(() => Task.CompletedTask).result);

            gate.SetResult(true);
            Assert.True(await TestSupport.Eventually(() => !runner.IsRunning));
            // A job that completes leaves a last result of 0.
            Assert.Equal(0, runner.GetLastTaskResult().result);

            // The lambda throws as soon as it is invoked, yet TryRun still answers 0. The failure
            // shows only later in the last result: -99, with the exception's message in msg.
            Assert.Equal(0, runner.TryRun(() => throw new InvalidOperationException("job fails")).result);
            Assert.True(await TestSupport.Eventually(() => !runner.IsRunning));
            Assert.Equal(-99, runner.GetLastTaskResult().result);
            Assert.Contains("job fails", runner.GetLastTaskResult().msg);
        }

        [Fact]
        public async Task TimerCallsBackUntilStopped()
        {
            int calls = 0;
            // Interlocked because callbacks may run on pool threads while the test thread reads
            // calls.
            using var timer = new UsKTimeThreadTools(state => { Interlocked.Increment(ref calls); return Task.CompletedTask; });
            timer.Start(20);
            Assert.True(timer.IsRunning);
            Assert.True(await TestSupport.Eventually(() => calls >= 3));

            timer.Stop();
            Assert.False(timer.IsRunning);
            var stopped = calls;
            // Waits five 20 ms periods after Stop. An unchanged count means no callback runs once
            // Stop has returned.
            await Task.Delay(100);
            Assert.Equal(stopped, calls);
        }

        [Fact]
        public void StopwatchMeasuresAndLogsOnlyAboveTheMinimum()
        {
            var marker = Guid.NewGuid().ToString("N");
            // GetWatch answers the elapsed milliseconds and logs them with the label. EndWatch
            // answers at least that much, since time only grows.
            var watch = new UsKTimeWatch();
            watch.StartWatch();
            Thread.Sleep(30);
            var got = watch.GetWatch("run-" + marker);
            Assert.True(got >= 30);
            Assert.True(watch.EndWatch() >= got);

            // WatchLog(value, label, minimum) logs only above the minimum: 10 against 10 is
            // skipped, and 11 against 10 is written.
            watch.WatchLog(10, "at-" + marker, 10);
            watch.WatchLog(11, "above-" + marker, 10);
            var log = TestSupport.LogText();
            // The expected log text uses full-width colons, so a pack or format edit that changes
            // them breaks these matches.
            Assert.Contains("GetWatch()：run-" + marker + "：" + got, log);
            Assert.Contains("WatchLog()：11   above-" + marker, log);
            Assert.DoesNotContain("at-" + marker, log);
        }
    }
}
