/*
 * Runs one asynchronous job at a time in the background and keeps the outcome of the latest
 * finished run. TryRun claims the _running flag, starts RunInner without awaiting it and answers
 * at once. RunInner records success or failure in _lastResult and clears the flag, after which
 * TryRun accepts a new job.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace RallaNex.BrateBex
{
    public class UsKSingleTaskRunner
    {
        private int _running;
        public bool IsRunning => _running == 1;

        private readonly string _taskName;
        public string TaskName => _taskName;

        private string _startedMsg;
        private string _runningMsg;

        private KAPIResult _lastResult = new KAPIResult();


        public UsKSingleTaskRunner(
            string taskName = "后台任务",
            string runningMsg = "正在执行中，请勿重复操作",
            string startedMsg = "已启动，请耐心等待"
        )
        {
            _running = 0;
            _lastResult.result = 0;
            _lastResult.msg = "";
            _taskName = taskName;
            _runningMsg = runningMsg;
            _startedMsg = startedMsg;
        }

        /// <summary>
        /// 尝试启动新任务。若当前已在运行，返回message提示。
        /// </summary>
        public KAPIResult TryRun(Func<Task> asyncAction, string runningMsg = null)
        {
            // CompareExchange flips _running from 0 to 1 atomically, so of two simultaneous
            // callers only one starts and the other gets result -1.
            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            {
                // 已有任务
                return new KAPIResult { result = -1, msg = runningMsg ?? _taskName + _runningMsg };
            }
            _ = RunInner(asyncAction);
            var result = new KAPIResult { result = 0, msg = _taskName + _startedMsg };
            return result;
        }

        private async Task RunInner(Func<Task> asyncAction)
        {
            string msg = null;
            try
            {
                await asyncAction().ConfigureAwait(false);
                _lastResult = new KAPIResult { result = 0, msg = $"{_taskName}执行结束" };
            }
            catch (Exception ex)
            {
                msg = $"系统：{MethodBase.GetCurrentMethod().Name} 执行{_taskName}异常：" + ex.Message;
                UsKLogTools.D(msg);
                // A failure is logged and stored as result -99 with the exception message, and
                // does not propagate because no caller awaits this task.
                _lastResult = new KAPIResult { result = -99, msg = msg };
                msg = null;
            }
            finally
            {
                Interlocked.Exchange(ref _running, 0);
            }
        }

        /// <summary>
        /// 获取最后一次异步任务的执行反馈
        /// </summary>
        public KAPIResult GetLastTaskResult()
        {
            // Before any run finishes this is the constructor's result 0 with an empty message;
            // during a run it still holds the previous outcome.
            return _lastResult;
        }

    }
}
