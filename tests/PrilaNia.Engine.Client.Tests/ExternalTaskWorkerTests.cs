/*
 * Runs external task workers against the shared engine fixture. Each test deploys a start, service
 * task and end model bound to this instance's topic, then starts process instances. It subscribes
 * a worker with a handler and settings, then polls the instance until it reaches a target state.
 * Every test stops its worker before asserting. Several tests rely on the camel-cased payload keys
 * the engine returns, such as "total" or "region".
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ExternalTasks;
using PrilaNia.Engine.ProcessDefinitions;
using PrilaNia.Engine.ProcessInstances;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    /// <summary>
    /// External task workers from ClientFactory.CreateExternalTaskClient against the stand-in engine.
    /// </summary>
    [Collection("engine")]
    public class ExternalTaskWorkerTests
    {
        /// <summary>
        /// Shared through the "engine" collection, so all tests in that collection talk to one
        /// engine and tell their work apart only by topic.
        /// </summary>
        private readonly EngineFixture engine;
        private readonly IProcessDefinitionsClient definitions;
        private readonly IProcessInstancesClient instances;
        private readonly IExternalTaskClient externalTasks;
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets a fresh topic. Its
        /// worker never fetches tasks that another test deployed on the same engine.
        /// </summary>
        private readonly string topic = "topic-" + Guid.NewGuid().ToString("N");

        public ExternalTaskWorkerTests(EngineFixture engine)
        {
            this.engine = engine;
            definitions = ClientFactory.CreateProcessDefinitionsClient(engine.Address);
            instances = ClientFactory.CreateProcessInstancesClient(engine.Address);
            externalTasks = ClientFactory.CreateExternalTaskClient(engine.Address);
        }

        /// <summary>
        /// The handler receives the instance's token payload deserialized into this type, so a
        /// start token of { Amount = 21 } arrives with Amount set to 21.
        /// </summary>
        public sealed class Order
        {
            public int Amount { get; set; }
        }

        [Fact]
        public async Task WorkerFinishesTheInstanceWithTheHandlersResult()
        {
            var processModelId = await DeployServiceTaskAsync();
            // With Amount 21 the handler returns Total 42. That result becomes the end token.
            var started = await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Amount = 21 });
            var worker = externalTasks.SubscribeToExternalTaskTopic(topic,
                s => s.UseHandlerMethod((Order order, ExternalTask task, CancellationToken token) => Task.FromResult(new { Total = order.Amount * 2, task.ProcessInstanceId })));

            await worker.StartAsync();
            var instance = await WaitForStateAsync(started.ProcessInstanceId, ProcessState.Finished);
            worker.Stop();

            // Values are read as object from a dictionary and compared through ToString, so the
            // check does not depend on the number type the deserializer picks.
            var endToken = instance.EndToken.GetPayload<Dictionary<string, object>>();
            Assert.Equal("42", endToken["total"].ToString());
            Assert.Equal(started.ProcessInstanceId, endToken["processInstanceId"].ToString());
        }

        [Fact]
        public async Task FailingHandlerPutsTheInstanceInErrorAndRetryRunsItAgain()
        {
            var processModelId = await DeployServiceTaskAsync();
            var started = await definitions.StartProcessInstanceAsync(processModelId);
            var calls = 0;
            var worker = externalTasks.SubscribeToExternalTaskTopic(topic,
                s => s.UseHandlerMethod((object input, ExternalTask task, CancellationToken token) =>
                    Interlocked.Increment(ref calls) == 1 ? throw new InvalidOperationException("Out of stock") : new { Shipped = true }));
            await worker.StartAsync();

            var failed = await WaitForStateAsync(started.ProcessInstanceId, ProcessState.Error);
            await instances.RetryProcessInstanceAsync(started.ProcessInstanceId);
            var finished = await WaitForStateAsync(started.ProcessInstanceId, ProcessState.Finished);
            worker.Stop();

            // The engine reports the exception's type name as the error code and its message as
            // the error message.
            Assert.Equal("InvalidOperationException", failed.Error.Code);
            Assert.Equal("Out of stock", failed.Error.Message);
            Assert.Equal("{\"shipped\":true}", finished.EndToken.RawPayload);
            // Retrying an instance that has already finished is refused. The HttpRequestException
            // message carries the 409 status.
            var retryAgain = await Assert.ThrowsAsync<HttpRequestException>(() => instances.RetryProcessInstanceAsync(started.ProcessInstanceId));
            Assert.Contains("409", retryAgain.Message);
        }

        [Fact]
        public async Task PayloadFilterLeavesOtherTasksUnfetched()
        {
            var processModelId = await DeployServiceTaskAsync();
            var south = await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Region = "south" });
            var north = await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Region = "north" });
            var worker = externalTasks.SubscribeToExternalTaskTopic(
                s => s.WithTopic(topic).WherePayloadMatches("\"region\":\"north\""),
                s => s.UseHandlerMethod((object input, ExternalTask task, CancellationToken token) => input));

            await worker.StartAsync();
            await WaitForStateAsync(north.ProcessInstanceId, ProcessState.Finished);
            worker.Stop();

            // South was never fetched, so it stays Running even though the worker was active until
            // north finished.
            Assert.Equal(ProcessState.Running, (await QueryAsync(south.ProcessInstanceId)).State);
        }

        [Fact]
        public async Task HandlerRunningPastItsLockKeepsTheLockAndFinishes()
        {
            var processModelId = await DeployServiceTaskAsync();
            var started = await definitions.StartProcessInstanceAsync(processModelId);
            // Asynchronous continuations stop SetResult from running the test's continuation
            // inline on the handler's own path.
            var handling = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            var worker = externalTasks.SubscribeToExternalTaskTopic(topic,
                s => s.UseHandlerMethod(async (object input, ExternalTask task, CancellationToken token) =>
                {
                    handling.SetResult();
                    // The handler takes 6.5 s against a 5 s lock, so it finishes only if the
                    // worker extends the lock while the handler runs.
                    await Task.Delay(TimeSpan.FromSeconds(6.5), token);
                    return new { Slow = true };
                }),
                new WorkerSettings { LockDuration = TimeSpan.FromSeconds(5) });
            await worker.StartAsync();

            await handling.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // By now more than 5 s have passed since the handler began. Without an extension the
            // original lock would have expired.
            await Task.Delay(TimeSpan.FromSeconds(5.5));
            // A second worker asks for one task with a 1 ms long poll. An empty result shows the
            // task is still locked by the first worker.
            var stolen = await ClientFactory.CreateExternalTaskApiClient(engine.Address).FetchAndLockAsync(
                "another-worker", new ExternalTaskSpecification().WithTopic(topic), 1, TimeSpan.FromMilliseconds(1), TimeSpan.FromSeconds(5));
            var finished = await WaitForStateAsync(started.ProcessInstanceId, ProcessState.Finished);
            worker.Stop();

            Assert.Empty(stolen);
            Assert.Equal("{\"slow\":true}", finished.EndToken.RawPayload);
        }

        [Fact]
        public async Task FetchAndLockWaitsForATaskUpToTheLongPollingTimeout()
        {
            var processModelId = await DeployServiceTaskAsync();
            // The fetch starts before any instance exists and is not awaited, so it waits inside
            // its 10 s long poll.
            var fetching = ClientFactory.CreateExternalTaskApiClient(engine.Address).FetchAndLockAsync(
                "long-polling-worker", new ExternalTaskSpecification().WithTopic(topic), 1, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5));

            // The pause lets the long poll reach the engine before the instance creates a task for
            // it.
            await Task.Delay(500);
            var started = await definitions.StartProcessInstanceAsync(processModelId);

            var locked = Assert.Single(await fetching.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(started.ProcessInstanceId, locked.ProcessInstanceId);
        }

        [Fact]
        public async Task BatchModeFetchesTheNextBatchOnlyWhenTheWholeBatchIsDone()
        {
            var processModelId = await DeployServiceTaskAsync();
            var started = new List<string>();
            for (var amount = 1; amount <= 3; amount++)
            {
                started.Add((await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Amount = amount })).ProcessInstanceId);
            }
            var handled = new ConcurrentQueue<int>();
            var release = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var worker = externalTasks.SubscribeToExternalTaskTopic(topic,
                s => s.UseHandlerMethod(async (Order order, ExternalTask task, CancellationToken token) =>
                {
                    handled.Enqueue(order.Amount);
                    // Only the task for amount 1 blocks until release. The task for amount 2
                    // returns at once.
                    return order.Amount == 1 ? await release.Task : order;
                }),
                new WorkerSettings { OperatingMode = WorkerOperatingMode.Batch, MaxParallelWorkerCount = 2 });
            await worker.StartAsync();

            // The task for amount 2 finishing, plus a short grace period, gives a third fetch time
            // to happen if batch mode did not hold it back.
            await WaitForStateAsync(started[1], ProcessState.Finished);
            await Task.Delay(500);
            var handledWhileFirstRuns = handled.ToArray();
            // The released object becomes the handler result for amount 1, which completes the
            // batch and allows the next fetch.
            release.SetResult(new { Released = true });
            await WaitForStateAsync(started[2], ProcessState.Finished);
            await WaitForStateAsync(started[0], ProcessState.Finished);
            worker.Stop();

            // Handlers run in parallel, so the snapshot is sorted before comparing. Amount 3 must
            // be missing from it.
            Assert.Equal(new[] { 1, 2 }, handledWhileFirstRuns.OrderBy(a => a));
        }

        [Fact]
        public async Task StopEndsTheWorker()
        {
            var processModelId = await DeployServiceTaskAsync();
            var worker = externalTasks.SubscribeToExternalTaskTopic(topic,
                s => s.UseHandlerMethod((object input, ExternalTask task, CancellationToken token) => input));
            await worker.StartAsync();
            Assert.True(worker.IsRunning);

            // The instance is started only after Stop. The 500 ms pause gives any still-running
            // fetch loop time to pick its task up.
            worker.Stop();
            var started = await definitions.StartProcessInstanceAsync(processModelId);
            await Task.Delay(500);

            Assert.False(worker.IsRunning);
            Assert.Equal(ProcessState.Running, (await QueryAsync(started.ProcessInstanceId)).State);
        }

        private Task<string> DeployServiceTaskAsync()
        {
            // Passes three BPMN fragments, with x:topic tying the service task to this test's
            // topic. The result is the process model id that StartProcessInstanceAsync takes.
            return engine.DeployAsync("<bpmn:startEvent id=\"start\"/>", $"<bpmn:serviceTask id=\"work\" x:topic=\"{topic}\"/>", "<bpmn:endEvent id=\"end\"/>");
        }

        private async Task<ProcessInstance> QueryAsync(string processInstanceId)
        {
            // Assert.Single fails the test if the id matches no instance or more than one.
            return Assert.Single(await instances.QueryAsync(q => q.FilterByProcessInstanceId(processInstanceId)));
        }

        private async Task<ProcessInstance> WaitForStateAsync(string processInstanceId, ProcessState state)
        {
            // Polls every 50 ms for up to 15 s. Once the deadline passes, the Assert.Equal on the
            // latest query fails and reports the state the instance was actually in.
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (true)
            {
                var instance = await QueryAsync(processInstanceId);
                if (instance.State == state || DateTime.UtcNow > deadline)
                {
                    Assert.Equal(state, instance.State);
                    return instance;
                }
                await Task.Delay(50);
            }
        }
    }
}
