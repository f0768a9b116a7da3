/*
 * Checks input rules that throw ArgumentException with no engine involved. These cover blank ids
 * on client methods, WorkerSettings and ExternalTaskSpecification validation, and blank topics at
 * subscription. The file also checks flow node type name conversion and how the dummy token user
 * id deserializes to the anonymous identity.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.ExternalTasks;
using PrilaNia.Engine.Identities;
using PrilaNia.Engine.ProcessDefinitions;
using PrilaNia.Engine.ProcessInstances.Requests;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    /// <summary>
    /// Rules that refuse bad input before any request reaches an engine.
    /// </summary>
    public class ValidationRulesTests
    {
        // Nothing listens here: a request that got past its validation would fail to connect.
        private static readonly Uri UnusedEngineAddress = new Uri("http://localhost:9/");

        [Fact]
        public async Task RequestsWithABlankIdAreRefusedBeforeSending()
        {
            var processInstances = ClientFactory.CreateProcessInstancesClient(UnusedEngineAddress);
            var processDefinitions = ClientFactory.CreateProcessDefinitionsClient(UnusedEngineAddress);
            var events = ClientFactory.CreateEventClient(UnusedEngineAddress);

            // A whitespace-only id and an empty id are both treated as blank and refused.
            await Assert.ThrowsAsync<ArgumentException>(() => processInstances.TerminateProcessInstanceAsync(" "));
            await Assert.ThrowsAsync<ArgumentException>(() => processInstances.RetryProcessInstanceAsync(""));
            await Assert.ThrowsAsync<ArgumentException>(() => processDefinitions.GetProcessDefinitionByIdAsync(" "));
            await Assert.ThrowsAsync<ArgumentException>(() => processDefinitions.StartProcessInstanceAsync(""));
            await Assert.ThrowsAsync<ArgumentException>(() => events.TriggerMessageAsync("", null));
        }

        [Fact]
        public void WorkerSettingsRefuseBadValues()
        {
            // The defaults pass validation. Each case below changes one setting from the defaults,
            // so any exception comes from that setting alone.
            new WorkerSettings().Validate();

            Assert.Throws<ArgumentException>(() => new WorkerSettings { LockDuration = TimeSpan.FromSeconds(4) }.Validate());
            Assert.Throws<ArgumentException>(() => new WorkerSettings { LongPollingDuration = TimeSpan.Zero }.Validate());
            Assert.Throws<ArgumentException>(() => new WorkerSettings { MaxParallelWorkerCount = 0 }.Validate());
            // The enum cast yields a value the validation treats as no known operating mode.
            Assert.Throws<ArgumentException>(() => new WorkerSettings { OperatingMode = (WorkerOperatingMode)7 }.Validate());
            Assert.Throws<ArgumentException>(() => new WorkerSettings { MaxExpectedFetchCycleDuration = TimeSpan.FromSeconds(60) }.Validate());
        }

        [Fact]
        public void ExternalTaskSpecificationsNeedATopicAndNoEmptyFilter()
        {
            Assert.Throws<ArgumentException>(() => new ExternalTaskSpecification().Validate());
            // The topic is set here, but an empty filter string is still refused.
            Assert.Throws<ArgumentException>(() => new ExternalTaskSpecification { Topic = "t", PayloadFilter = "" }.Validate());
            // A blank topic is refused when subscribing, before the worker could start fetching.
            Assert.Throws<ArgumentException>(() => ClientFactory.CreateExternalTaskClient(UnusedEngineAddress)
                .SubscribeToExternalTaskTopic(" ", s => s.UseHandlerMethod<object, object>((i, t, c) => i)));
        }

        [Fact]
        public void FlowNodeTypeConversionRefusesUnknownNames()
        {
            // The known name maps to its enum value. An unrecognized name and null both throw
            // rather than fall back to a default.
            Assert.Equal(FlowNodeType.EmptyActivity, FlowNodeTypeConversion.FromString("bpmn:Task"));
            Assert.Throws<ArgumentException>(() => FlowNodeTypeConversion.FromString("bpmn:userTask"));
            Assert.Throws<ArgumentException>(() => FlowNodeTypeConversion.FromString(null));
        }

        [Fact]
        public async Task DummyTokenIsReadAsTheAnonymousIdentity()
        {
            const string json = "{\"processDefinitionId\":\"d\",\"deployedByUserId\":\"dummy_token\"}";
            // A deployedByUserId equal to the dummy token deserializes to the shared
            // AnonymousIdentity instance. Assert.Same checks that it is the same reference.
            var definition = await ApiRequestSerializer.Default.DeserializeResponseBody<ProcessDefinition>(
                new MemoryStream(Encoding.UTF8.GetBytes(json)));
            Assert.Same(AnonymousIdentity.Instance, definition.DeployedByUser);

            var response = await ApiRequestSerializer.Default.DeserializeResponseBody<QueryProcessInstancesResponse>(
                new MemoryStream(Encoding.UTF8.GetBytes("{\"processInstances\":[{\"ownerId\":\"anna\"}]}")));
            // Any other owner id becomes an identity whose UserId holds that value.
            Assert.Equal("anna", response.ProcessInstances[0].Owner.UserId);

            // Deserializing an IIdentity directly from the dummy token also returns the same
            // singleton instance.
            var identity = await ApiRequestSerializer.Default.DeserializeResponseBody<IIdentity>(
                new MemoryStream(Encoding.UTF8.GetBytes("{\"userId\":\"dummy_token\",\"token\":\"dummy_token\"}")));
            Assert.Same(AnonymousIdentity.Instance, identity);
        }
    }
}
