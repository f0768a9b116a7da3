using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PrilaNia.Engine.FlowNodeInstances;
using PrilaNia.Engine.FlowNodeInstances.Requests;
using PrilaNia.Engine.Identities;
using PrilaNia.Engine.ProcessDefinitions;
using PrilaNia.Engine.ProcessInstances;
using PrilaNia.Engine.ProcessInstances.Requests;
using PrilaNia.Engine.UserTasks;
using PrilaNia.Engine.UserTasks.Requests;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    /// <summary>
    /// The library's jobs, through the clients ClientFactory creates, against the stand-in engine.
    /// </summary>
    [Collection("engine")]
    public class EngineJobsTests
    {
        /// <summary>
        /// BPMN fragments for DeployAsync, which links the nodes with sequence flows in the order
        /// they are passed and reads each node's id attribute for that.
        /// </summary>
        private const string Start = "<bpmn:startEvent id=\"start\"/>";
        private const string End = "<bpmn:endEvent id=\"end\"/>";
        /// <summary>
        /// The form field uses the x prefix, which only resolves because DeployAsync declares
        /// xmlns:x on the definitions element.
        /// </summary>
        private const string UserTask = "<bpmn:userTask id=\"review\" name=\"Review\"><bpmn:extensionElements><x:formData>" +
                                        "<x:formField id=\"approved\" label=\"Approved?\" type=\"boolean\" defaultValue=\"false\"/>" +
                                        "</x:formData></bpmn:extensionElements></bpmn:userTask>";

        private readonly EngineFixture engine;
        private readonly IProcessDefinitionsClient definitions;
        private readonly IProcessInstancesClient instances;

        public EngineJobsTests(EngineFixture engine)
        {
            this.engine = engine;
            definitions = ClientFactory.CreateProcessDefinitionsClient(engine.Address);
            instances = ClientFactory.CreateProcessInstancesClient(engine.Address);
        }

        [Fact]
        public async Task ReadsEngineInfoAndAuthority()
        {
            var client = ClientFactory.CreateApplicationInfoClient(engine.Address);

            var info = await client.GetApplicationInfoAsync();
            var authority = await client.GetAuthorityAddressAsync();

            Assert.Equal("PrilaNia.Engine.Stub", info.Name);
            Assert.True(info.AllowAnonymousRootAccess);
            Assert.Equal(engine.Address.ToString().TrimEnd('/'), authority);
            Assert.Equal(authority, info.AuthorityUrl);
        }

        [Fact]
        public async Task DeploysAndReadsADefinition()
        {
            var processModelId = await engine.DeployAsync(Start, "<bpmn:task id=\"work\" name=\"Work\"/>", End);
            // DeployAsync gives the definitions element the id of the process model plus
            // "_definition".
            var definitionId = processModelId + "_definition";

            var listed = (await definitions.GetProcessDefinitionsAsync()).Single(d => d.Id == definitionId);
            var byId = await definitions.GetProcessDefinitionByIdAsync(definitionId, includeXml: true);
            var byModel = await definitions.GetProcessDefinitionByProcessModelIdAsync(processModelId);

            Assert.Null(listed.Xml);
            Assert.Contains("<bpmn:task id=\"work\"", byId.Xml);
            Assert.Same(AnonymousIdentity.Instance, byId.DeployedByUser);
            var model = Assert.Single(byModel.ProcessModels);
            Assert.Equal(processModelId, model.Id);
            Assert.Equal(new[] { FlowNodeType.StartEvent, FlowNodeType.EmptyActivity, FlowNodeType.EndEvent }, model.FlowNodes.Select(n => n.Type));
            Assert.Equal("start", Assert.Single(model.StartEvents).Id);
            Assert.Equal(byId.Hash, byModel.Hash);

            var again = await Assert.ThrowsAsync<HttpRequestException>(() => definitions.UploadProcessDefinitionAsync(byId.Xml, false));
            Assert.Contains("409", again.Message);
            await definitions.UploadProcessDefinitionAsync(byId.Xml, true);
        }

        [Fact]
        public async Task StartsInstancesAndAwaitsTheEndEvent()
        {
            var processModelId = await engine.DeployAsync(Start, "<bpmn:scriptTask id=\"script\"/>", End);

            // Without awaiting, the start call returns as soon as the instance exists, with the
            // given correlation id.
            var started = await definitions.StartProcessInstanceAsync(processModelId, correlationId: "order-1");
            var ended = await definitions.StartProcessInstanceAndAwaitEndEventAsync(processModelId, initialToken: new { Amount = 3 });

            Assert.Equal("order-1", started.CorrelationId);
            var instance = Assert.Single(await instances.QueryAsync(q => q.FilterByProcessInstanceId(started.ProcessInstanceId)));
            // The script task doesn't wait for anything, so the test expects the instance to have
            // finished by the time it is queried.
            Assert.Equal(ProcessState.Finished, instance.State);
            Assert.Same(AnonymousIdentity.Instance, instance.Owner);
            Assert.Equal("end", ended.EndEventId);
            // The token property Amount is expected back under the camel-case key amount, with its
            // value 3.
            Assert.Equal(3, ended.TokenPayload.GetPayload<Dictionary<string, int>>()["amount"]);
        }

        [Fact]
        public async Task QueriesProcessInstancesWithFiltersAndPagingAndTerminatesOne()
        {
            // All three instances stop at the user task, so they stay running until one is
            // terminated.
            var processModelId = await engine.DeployAsync(Start, UserTask, End);
            var first = await definitions.StartProcessInstanceAsync(processModelId, correlationId: "a");
            await definitions.StartProcessInstanceAsync(processModelId, correlationId: "b");
            var third = await definitions.StartProcessInstanceAsync(processModelId, correlationId: "c");

            await instances.TerminateProcessInstanceAsync(third.ProcessInstanceId);

            // The first instance is read back to get its creation time for the createdAfter filter
            // below.
            var firstInstance = Assert.Single(await instances.QueryAsync(q => q.FilterByProcessInstanceId(first.ProcessInstanceId)));
            var secondPage = await instances.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                q.Paging = new ProcessInstances.Requests.PagingParameters(1, 1);
            });
            // Values of one filter are alternatives, so a or c; c has been terminated, which
            // leaves a as the only running one of this model.
            var aOrC = await instances.QueryAsync(q =>
            {
                q.FilterByCorrelationIds("a", "c");
                q.FilterByState(ProcessState.Running);
            });
            var createdLater = await instances.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                q.FilterByCreatedAfter(firstInstance.CreatedAt);
            });
            var terminated = Assert.Single(await instances.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                q.FilterByTerminatedByUserId(AnonymousIdentity.Instance);
            }));

            Assert.Equal("b", Assert.Single(secondPage).CorrelationId);
            // Other tests may also have running instances with correlation id a, hence the match
            // on this test's model.
            Assert.Equal(first.ProcessInstanceId, Assert.Single(aOrC, i => i.ProcessModelId == processModelId).Id);
            // The expected order is the start order of the instances.
            Assert.Equal(new[] { "b", "c" }, createdLater.Select(i => i.CorrelationId));
            Assert.Equal(ProcessState.Terminated, terminated.State);
            Assert.Same(AnonymousIdentity.Instance, terminated.TerminatedBy);
            // Terminating the instance is expected to leave its pending user task in the
            // Terminated state.
            var openTasks = await ClientFactory.CreateUserTaskClient(engine.Address).QueryAsync(q => q.FilterByProcessInstanceId(third.ProcessInstanceId));
            Assert.Equal(UserTaskState.Terminated, Assert.Single(openTasks).State);
        }

        [Fact]
        public async Task QueriesFlowNodeInstancesByTypeAndState()
        {
            var processModelId = await engine.DeployAsync(Start, UserTask, End);
            // The initial token becomes the OnEnter token of the user task, checked below.
            var started = await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Step = 1 });
            var flowNodeInstances = ClientFactory.CreateFlowNodeInstancesClient(engine.Address);

            var all = await flowNodeInstances.QueryAsync(q => q.FilterByProcessInstanceId(started.ProcessInstanceId));
            var suspendedTasks = await flowNodeInstances.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                // Given two types, the filter keeps a node of either type; here only the suspended
                // user task matches.
                q.FilterByTypes(FlowNodeType.UserTask, FlowNodeType.ManualTask);
                q.FilterByState(FlowNodeInstanceState.Suspended);
            });
            var finishedStarts = await flowNodeInstances.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                q.ViaTypeCriterium(FlowNodeType.StartEvent);
                q.FilterByState(FlowNodeInstanceState.Finished);
            });

            // The instance waits at the user task, so the end event has no flow node instance yet.
            Assert.Equal(new[] { "start", "review" }, all.Select(f => f.FlowNodeId));
            var task = Assert.Single(suspendedTasks);
            Assert.Equal(FlowNodeType.UserTask, task.Type);
            Assert.Equal("Review", task.Name);
            // The token property Step is expected back under the camel-case key step.
            Assert.Equal("{\"step\":1}", task.Tokens[TokenType.OnEnter].Payload.RawPayload);
            Assert.Equal("start", Assert.Single(finishedStarts).FlowNodeId);
        }

        [Fact]
        public async Task FindsFinishesAndSubscribesForUserTasks()
        {
            var processModelId = await engine.DeployAsync(Start, UserTask, End);
            var started = await definitions.StartProcessInstanceAsync(processModelId, initialToken: new { Order = 7 });
            var userTasks = ClientFactory.CreateUserTaskClient(engine.Address);

            // RunContinuationsAsynchronously keeps the test's continuation off the thread that
            // calls the subscription's callback.
            var waiting = new TaskCompletionSource<IReadOnlyList<UserTask>>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (var subscription = userTasks.SubscribeForPendingUserTask(
                       found => { if (found.Any(t => t.ProcessInstanceId == started.ProcessInstanceId)) waiting.TrySetResult(found); },
                       new SubscriptionSettings { FetchInterval = TimeSpan.FromMilliseconds(50) }))
            {
                var notified = await waiting.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Contains(notified, t => t.ProcessInstanceId == started.ProcessInstanceId && t.Id == "review");
            }

            var task = Assert.Single(await userTasks.QueryAsync(q =>
            {
                q.FilterByProcessModelId(processModelId);
                q.FilterByState(UserTaskState.Suspended);
            }));
            var field = Assert.Single(task.Configuration.FormFields);
            Assert.Equal(("approved", FormFieldType.Boolean, "false"), (field.Id, field.Type, field.DefaultValue));
            Assert.Equal("{\"order\":7}", task.Tokens[TokenType.OnEnter].Payload.RawPayload);

            // Finishing the task moves the instance on to the end event, and the result becomes
            // its end token, read below as approved = true.
            await userTasks.FinishUserTaskAsync(task, new UserTaskResult(new Dictionary<string, object> { ["approved"] = true }));

            var instance = Assert.Single(await instances.QueryAsync(q => q.FilterByProcessInstanceId(started.ProcessInstanceId)));
            Assert.Equal(ProcessState.Finished, instance.State);
            Assert.True(instance.EndToken.GetPayload<Dictionary<string, bool>>()["approved"]);
            var finishedAgain = await Assert.ThrowsAsync<HttpRequestException>(() => userTasks.FinishUserTaskAsync(task.FlowNodeInstanceId, new UserTaskResult(new Dictionary<string, object>())));
            Assert.Contains("409", finishedAgain.Message);
        }

        [Fact]
        public async Task DisposingASubscriptionStopsItsWaitAtOnce()
        {
            var polled = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscription = ClientFactory.CreateUserTaskClient(engine.Address).SubscribeForPendingUserTask(
                found => polled.TrySetResult(), new SubscriptionSettings { FetchInterval = TimeSpan.FromSeconds(30) });
            // Waiting for the first callback makes sure the subscription is inside its wait
            // between fetches when it is disposed.
            await polled.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // Dispose runs on the thread pool so that a blocking Dispose can't hang the test past
            // the timeout below.
            var disposing = Task.Run(subscription.Dispose);

            // Five seconds is far shorter than the fetch interval, so this only passes if
            // disposing doesn't wait for the interval to run out.
            await disposing.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.False(subscription.IsActive);
        }

        [Fact]
        public async Task MessagesAndSignalsMoveWaitingInstancesOn()
        {
            // The message and the signal share one fresh name, so that each trigger reaches only
            // this test's models and shows that a message doesn't move a signal catch event, nor a
            // signal a message catch event.
            var name = Guid.NewGuid().ToString("N");
            var messageModel = await engine.DeployAsync($"<bpmn:message id=\"m\" name=\"{name}\"/>", Start,
                "<bpmn:intermediateCatchEvent id=\"wait\"><bpmn:messageEventDefinition messageRef=\"m\"/></bpmn:intermediateCatchEvent>", End);
            var signalModel = await engine.DeployAsync($"<bpmn:signal id=\"s\" name=\"{name}\"/>", Start,
                "<bpmn:intermediateCatchEvent id=\"wait\"><bpmn:signalEventDefinition signalRef=\"s\"/></bpmn:intermediateCatchEvent>", End);
            var messageA = await definitions.StartProcessInstanceAsync(messageModel, correlationId: "a");
            var messageB = await definitions.StartProcessInstanceAsync(messageModel, correlationId: "b");
            var signal = await definitions.StartProcessInstanceAsync(signalModel);
            var events = ClientFactory.CreateEventClient(engine.Address);

            // The message is aimed at instance A by its process instance id, so B, waiting for the
            // same message, stays where it is.
            await events.TriggerMessageAsync(name, messageA.ProcessInstanceId, new { Paid = true });
            var afterMessage = await instances.QueryAsync(q => q.FilterByProcessModelIds(messageModel, signalModel));
            // The signal reaches the signal model's instance; the message instances wait for a
            // message, not a signal, so B keeps running.
            await events.TriggerSignalAsync(name, new { Paid = false });
            var afterSignal = await instances.QueryAsync(q => q.FilterByProcessModelIds(messageModel, signalModel));

            // The instances come back in start order: A, B, then the signal instance.
            Assert.Equal(new[] { ProcessState.Finished, ProcessState.Running, ProcessState.Running }, afterMessage.Select(i => i.State));
            // The payload of the message becomes A's end token, with camel-case keys.
            Assert.Equal("{\"paid\":true}", afterMessage[0].EndToken.RawPayload);
            Assert.Equal(new[] { messageA.ProcessInstanceId, messageB.ProcessInstanceId, signal.ProcessInstanceId }, afterSignal.Select(i => i.Id));
            Assert.Equal(new[] { ProcessState.Finished, ProcessState.Running, ProcessState.Finished }, afterSignal.Select(i => i.State));
        }

        [Fact]
        public async Task UnknownIdsAnswerNotFound()
        {
            var userTasks = ClientFactory.CreateUserTaskClient(engine.Address);
            var unknown = new Func<Task>[]
            {
                () => definitions.GetProcessDefinitionByIdAsync("unknown"),
                () => definitions.GetProcessDefinitionByProcessModelIdAsync("unknown"),
                () => definitions.StartProcessInstanceAsync("unknown"),
                () => instances.TerminateProcessInstanceAsync("unknown"),
                () => userTasks.FinishUserTaskAsync("unknown", new UserTaskResult(new Dictionary<string, object>()))
            };

            foreach (var call in unknown)
            {
                var error = await Assert.ThrowsAsync<HttpRequestException>(call);
                Assert.Contains("404", error.Message);
            }
        }
    }
}
