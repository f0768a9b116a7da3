using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Polls the user task client on a background loop and hands each result to the callback. Each
    /// instance can be started only once, and only one run can be active at a time.
    /// </summary>
    internal sealed class Subscription : ISubscription, IDisposable
    {
        private readonly IUserTaskClient userTaskClient;
        private readonly OnUserTasksWaitingCallback callback;
        private readonly SubscriptionSettings subscriptionSettings;

        /// <summary>
        /// The linked source is created in RunAsync, so it is null until the subscription has been
        /// started.
        /// </summary>
        private CancellationTokenSource? stopSignal;
        /// <summary>
        /// Holds 0 before the start, 1 while running and 2 once the run has ended. It is an int so
        /// that Interlocked can change it atomically.
        /// </summary>
        private int isActive;

        private Task? workerTask;

        public Subscription(IUserTaskClient userTaskClient, OnUserTasksWaitingCallback callback, SubscriptionSettings subscriptionSettings)
        {
            this.userTaskClient = userTaskClient ?? throw new ArgumentNullException(nameof(userTaskClient));
            this.callback = callback ?? throw new ArgumentNullException(nameof(callback));
            this.subscriptionSettings = subscriptionSettings ?? throw new ArgumentNullException(nameof(subscriptionSettings));
        }

        /// <inheritdoc />
        public bool IsActive => isActive == 1;

        /// <inheritdoc />
        public Task RunAsync(CancellationToken cancellationToken = default)
        {
            // Atomically switches the flag from 0 to 1, so a second start, during or after the
            // run, throws instead of starting another worker.
            if (Interlocked.CompareExchange(ref isActive, 1, 0) != 0)
            {
                throw new InvalidOperationException("Subscription already started.");
            }

            // Linking to the caller's token means that cancelling either the caller's token or
            // this source ends the loop.
            stopSignal = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            workerTask = DoRunAsync(stopSignal.Token);

            return workerTask;
        }

        /// <summary>
        /// Must only be called after RunAsync, because it relies on stopSignal and workerTask being
        /// set. It blocks until the worker loop has finished, and rethrows what ended a faulted
        /// loop after the stop source has been disposed.
        /// </summary>
        public void Dispose()
        {
            stopSignal!.Cancel();
            try
            {
                workerTask!.Wait();
            }
            finally
            {
                stopSignal.Dispose();
                stopSignal = null;
            }
        }

        /// <summary>
        /// Any exception other than cancellation propagates through the returned task and ends
        /// polling.
        /// </summary>
        private async Task DoRunAsync(CancellationToken cancellationToken)
        {
            try
            {
                while (!stopSignal!.IsCancellationRequested)
                {
                    // A callback exception is not caught here, so it stops the loop.
                    var pendingUserTasks = await userTaskClient.QueryAsync(subscriptionSettings.ConfigureQuery, cancellationToken);
                    callback(pendingUserTasks);

                    // With SubscribeOnce set, the callback runs exactly once and there is no
                    // delay.
                    if (subscriptionSettings.SubscribeOnce)
                    {
                        break;
                    }

                    // Waiting on the linked token makes Dispose or caller cancellation interrupt
                    // the delay immediately.
                    await Task.Delay(subscriptionSettings.FetchInterval, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // just regular stop signal
            }
            finally
            {
                // Marks the run as ended in every outcome, including errors, so IsActive reports
                // false once the worker has ended and the subscription can't be started again.
                Interlocked.Exchange(ref isActive, 2);
            }
        }
    }
}
