/*
 * Wraps a SemaphoreSlim as a concurrency limiter whose limit can change while it is in use.
 * Callers take a slot with a Wait or WaitAsync overload and must give it back with Release.
 * SetMaxConcurrency adds or withdraws slots under _lock, so concurrent resizes always compute from
 * a consistent old limit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RallaNex.BrateBex
{
    public class UsKSemaphoreSlim
    {
        private int _maxConcurrency;
        private SemaphoreSlim _semaphore;
        private readonly object _lock = new object();

        /// <summary>
        /// 构造，默认10并发
        /// </summary>
        public UsKSemaphoreSlim(int maxConcurrency = 10)
        {
            // Zero or negative limits are raised to 1, so at least one caller can get in.
            if (maxConcurrency < 1) maxConcurrency = 1;
            _maxConcurrency = maxConcurrency;
            // The maximum count is int.MaxValue rather than the starting limit, so a later Release
            // of extra slots above it is not rejected.
            _semaphore = new SemaphoreSlim(_maxConcurrency, int.MaxValue);
        }

        public int MaxConcurrency
        {
            get { lock (_lock) return _maxConcurrency; }
        }

        /// <summary>
        /// 动态调整最大并发
        /// </summary>
        /// <param name="newMax"></param>
        public void SetMaxConcurrency(int newMax)
        {
            if (newMax < 1) newMax = 1;
            lock (_lock)
            {
                if (newMax == _maxConcurrency)
                    return;
                // Shrinking from 10 to 6 starts four discarded WaitAsync calls. Each takes a free
                // slot now or the next one released, so the count drifts down without interrupting
                // work already inside.
                int old = _maxConcurrency;
                _maxConcurrency = newMax;
                // 增加时释放新增的信号量
                if (newMax > old)
                {
                    // Growing from 6 to 10 releases 4 slots, letting up to 4 queued waiters
                    // proceed at once.
                    int diff = newMax - old;
                    _semaphore.Release(diff);
                }
                // 减少时收回多余的信号量: free permits are taken now, busy ones as they are released.
                for (int i = newMax; i < old; i++)
                    _ = _semaphore.WaitAsync();
            }
        }

        /// <summary>
        /// 阻塞等待进入（同步）
        /// </summary>
        public void Wait()
        {
            _semaphore.Wait();
        }

        /// <summary>
        /// 限时等待进入（同步）
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            return _semaphore.Wait(millisecondsTimeout);
        }

        /// <summary>
        /// 释放一个并发（务必配对使用，用 try-finally）
        /// </summary>
        public void Release()
        {
            _semaphore.Release();
        }

        /// <summary>
        /// 异步等待进入
        /// </summary>
        public Task WaitAsync()
        {
            return _semaphore.WaitAsync();
        }

        public Task<bool> WaitAsync(int millisecondsTimeout)
        {
            return _semaphore.WaitAsync(millisecondsTimeout);
        }

        public Task WaitAsync(CancellationToken token)
        {
            return _semaphore.WaitAsync(token);
        }

        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path disposes the semaphore; the finalizer path just marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                _semaphore?.Dispose();
            }
            _disposed = true;
        }

        ~UsKSemaphoreSlim()
        {
            Dispose(false);
        }
    }
}
