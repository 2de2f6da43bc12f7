/*
 * Runs an async callback over and over on a thread-pool task, waiting a set number of milliseconds
 * between the end of one call and the start of the next. Start calls Stop before it makes a new
 * CancellationTokenSource and task. Stop and Dispose cancel the token, wait briefly for the loop
 * and release the source. Callback exceptions are written to the console and the loop carries on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 定时线程工具
    /// </summary>
    public class UsKTimeThreadTools : IDisposable
    {
        /// <summary>
        /// Awaited once per cycle with timerState as its argument; the constructor rejects null.
        /// </summary>
        private readonly Func<object, Task> callback;
        private CancellationTokenSource cts;
        private Task timerTask;
        /// <summary>
        /// Set by Start and passed unchanged to every callback call of that run.
        /// </summary>
        private object timerState;

        public bool IsRunning { get; private set; } = false; // 标志位

       

        /// <summary>
        /// Pause in milliseconds after each callback finishes, so the time between calls is
        /// callback time plus interval. For example, a 500 ms callback with 3000 gives calls about
        /// 3500 ms apart.
        /// </summary>
        private int interval = 3000; // 定时间隔（毫秒）

        public UsKTimeThreadTools(Func<object, Task> callback)
        {
            this.callback = callback ?? throw new ArgumentNullException(nameof(callback));
        }

        /// <summary>
        /// 启动定时任务
        /// </summary>
        /// <param name="interval">时间间隔（毫秒）</param>
        /// <param name="state">回调时传入的状态对象</param>       
        public void Start(int interval=3000, object state = null)//间隔毫秒
        {
            // The old token is cancelled and its source disposed before the cts field is replaced.
            Stop(); // 确保旧线程停止
            this.interval = interval;
            this.timerState = state;
            cts = new CancellationTokenSource();
            CancellationToken token = cts.Token;
            // The token is captured in a local, so the loop keeps watching this run's token even
            // after Stop nulls or replaces cts.
            timerTask = Task.Run(() => RunTaskAsync(token));
            IsRunning = true;
        }

        /// <summary>
        /// 停止定时任务
        /// </summary>
        public void Stop()
        {
            if (cts != null)
            {
                cts.Cancel();
                try
                {
                    // Waits up to 1000 ms and swallows any exception. If the callback is still
                    // running, Stop returns anyway, and the cancelled token ends the loop after
                    // that callback finishes.
                    timerTask?.Wait(1000); // 等待任务结束，最多等1秒
                }
                catch { }
                cts.Dispose();
                cts = null;
            }
            // Cleared even if Start was never called.
            IsRunning = false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// 循环执行任务
        /// </summary>
        /// <returns></returns>
        private async Task RunTaskAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Awaiting here means the delay below starts only after the callback
                    // completes.
                    await callback(timerState); // 定时逻辑，可以异步
                }
                catch (Exception ex)
                {
                    Console.WriteLine("定时任务异常：" + ex.Message);
                }

                try
                {
                    // Cancellation cuts the delay short. The exception is swallowed, and the while
                    // condition then ends the loop.
                    await Task.Delay(interval, token); // 间隔
                }
                catch { } // 捕获取消异常
            }
        }
    }
}
