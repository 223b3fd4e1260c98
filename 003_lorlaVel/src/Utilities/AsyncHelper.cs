/*
 * Runs async delegates synchronously: it starts them on the default thread-pool scheduler and
 * blocks until the result is ready.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace lorlaVel.Utilities
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _myTaskFactory;

        /// <summary>
        /// Task.Delay(0) returns an already completed task, which every caller shares.
        /// </summary>
        private static Task _completedTask = Task.Delay(0);

        public static Task CompletedTask
        {
            get { return _completedTask; }
        }

        static AsyncHelper()
        {
            _myTaskFactory = new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // Unwrap turns StartNew's Task<Task<TResult>> into the inner task, and GetResult
            // blocks and rethrows the original exception rather than an AggregateException.
            // Because the delegate starts on a pool thread, its awaits do not capture the caller's
            // context.
            return AsyncHelper._myTaskFactory.StartNew<Task<TResult>>(func).Unwrap<TResult>().GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            AsyncHelper._myTaskFactory.StartNew<Task>(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
