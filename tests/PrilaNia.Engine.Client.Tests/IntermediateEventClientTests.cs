/*
 * Tests the intermediate event client with an engine fixture of each test's own, created in a
 * field and disposed after the test. Each test deploys models that throw a message or signal under
 * one random name. It subscribes handlers through clients from ClientFactory, starts instances and
 * waits on TaskCompletionSources with a timeout. The tests check how events are routed by kind,
 * and that disposing clients ends their delivery.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.Events.IntermediateEvents;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    /// <summary>
    /// The internal intermediate event client from ClientFactory against a stand-in engine of each
    /// test's own, so that no long poll a disposed client gave up takes another test's event.
    /// </summary>
    public class IntermediateEventClientTests : IDisposable
    {
        /// <summary>
        /// Created per test because xUnit builds a new class instance for each test, and released
        /// in Dispose.
        /// </summary>
        private readonly EngineFixture engine = new EngineFixture();

        public void Dispose()
        {
            engine.Dispose();
        }

        [Fact]
        public async Task MessageHandlerReceivesThePayloadOfAThrownMessageAndNoSignal()
        {
            var name = Guid.NewGuid().ToString("N");
            // The message and the signal share one name, so only the event kind can route them to
            // the right handler.
            var messageModel = await engine.DeployAsync($"<bpmn:message id=\"m\" name=\"{name}\"/>", "<bpmn:startEvent id=\"start\"/>",
                "<bpmn:intermediateThrowEvent id=\"throw\"><bpmn:messageEventDefinition messageRef=\"m\"/></bpmn:intermediateThrowEvent>", "<bpmn:endEvent id=\"end\"/>");
            var signalModel = await engine.DeployAsync($"<bpmn:signal id=\"s\" name=\"{name}\"/>", "<bpmn:startEvent id=\"start\"/>",
                "<bpmn:intermediateThrowEvent id=\"throw\"><bpmn:signalEventDefinition signalRef=\"s\"/></bpmn:intermediateThrowEvent>", "<bpmn:endEvent id=\"end\"/>");
            // Records the payload's "kind" value next to the event, so a signal delivered to the
            // message handler would show up as "signal".
            var messages = new ConcurrentQueue<(string Kind, IntermediateEvent Event)>();
            var signalSeen = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            var messageSeen = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

            using (var client = ClientFactory.CreateIntermediateEventClient(engine.Address))
            {
                // The token payload arrives as a dictionary keyed by the camel-cased property name
                // "kind".
                client.SubscribeToMessageIntermediateThrowEvent(name, s => s.UseHandlerMethod((Dictionary<string, string> input, IntermediateEvent e) =>
                {
                    messages.Enqueue((input["kind"], e));
                    messageSeen.TrySetResult();
                }));
                client.SubscribeToSignalIntermediateThrowEvent(name, s => s.UseHandlerMethod((Dictionary<string, string> input, IntermediateEvent e) => signalSeen.TrySetResult()));

                var definitions = ClientFactory.CreateProcessDefinitionsClient(engine.Address);
                // The signal instance starts first, so its event exists before the message is
                // thrown.
                await definitions.StartProcessInstanceAsync(signalModel, initialToken: new { Kind = "signal" });
                var started = await definitions.StartProcessInstanceAsync(messageModel, initialToken: new { Kind = "message" });
                // Waiting for the signal handler as well shows the signal was delivered. Its
                // absence from messages therefore means it was routed to the right handler, not
                // simply missed.
                await Task.WhenAll(signalSeen.Task, messageSeen.Task).WaitAsync(TimeSpan.FromSeconds(10));

                var (kind, message) = Assert.Single(messages);
                Assert.Equal("message", kind);
                // The event object is the Message subtype, and it carries the throwing instance's
                // id and the throw event's flow node id.
                Assert.IsType<Message>(message);
                Assert.Equal(started.ProcessInstanceId, message.ProcessInstanceId);
                Assert.Equal("throw", message.FlowNodeId);
            }

            // Disposing stops the client's fetching, so a new client receives every event after it
            // but the one that the disposed client's last long poll may still take, and the
            // disposed client's handler gets none.
            var received = 0;
            var allReceived = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            using (var client = ClientFactory.CreateIntermediateEventClient(engine.Address))
            {
                client.SubscribeToMessageIntermediateThrowEvent(name, s => s.UseHandlerMethod((object input, IntermediateEvent e) =>
                {
                    // The count completes at five of the six started instances, which allows for
                    // the one event the disposed client's last long poll may take.
                    if (Interlocked.Increment(ref received) == 5) allReceived.TrySetResult();
                }));
                for (var i = 0; i < 6; i++)
                {
                    await ClientFactory.CreateProcessDefinitionsClient(engine.Address).StartProcessInstanceAsync(messageModel);
                }
                await allReceived.Task.WaitAsync(TimeSpan.FromSeconds(10));
            }
            // Only the first client's handler adds to messages, so a second entry would mean it
            // still received events after disposal.
            Assert.Single(messages);
        }

        [Fact]
        public async Task HandlerSubscribingDuringDispatchLetsTheNextHandlerRunAndEveryClientDisposes()
        {
            var name = Guid.NewGuid().ToString("N");
            var messageModel = await engine.DeployAsync($"<bpmn:message id=\"m\" name=\"{name}\"/>", "<bpmn:startEvent id=\"start\"/>",
                "<bpmn:intermediateThrowEvent id=\"throw\"><bpmn:messageEventDefinition messageRef=\"m\"/></bpmn:intermediateThrowEvent>", "<bpmn:endEvent id=\"end\"/>");
            var nextHandlerSeen = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            // Two clients, so a handler on the first can subscribe on the second while the first
            // is dispatching an event.
            var first = ClientFactory.CreateIntermediateEventClient(engine.Address);
            var second = ClientFactory.CreateIntermediateEventClient(engine.Address);

            first.SubscribeToMessageIntermediateThrowEvent(name, s => s.UseHandlerMethod((object input, IntermediateEvent e) =>
            {
                // The subscription is added during dispatch. The test fails if that blocks or
                // breaks dispatch to the second handler on the first client.
                second.SubscribeToMessageIntermediateThrowEvent(name, t => t.UseHandlerMethod((object later, IntermediateEvent laterEvent) => { }));
            }));
            first.SubscribeToMessageIntermediateThrowEvent(name, s => s.UseHandlerMethod((object input, IntermediateEvent e) => nextHandlerSeen.TrySetResult()));
            await ClientFactory.CreateProcessDefinitionsClient(engine.Address).StartProcessInstanceAsync(messageModel);
            await nextHandlerSeen.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // The test has no assertion after this point: both Dispose calls returning is itself
            // the check.
            first.Dispose();
            second.Dispose();
        }
    }
}
