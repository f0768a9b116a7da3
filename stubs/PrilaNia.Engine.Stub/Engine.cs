using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace PrilaNia.Engine.Stub
{
    /// <summary>
    /// The stand-in engine's state and how it runs a process instance. A plain stand-in: from the
    /// start event an instance goes along the first outgoing sequence flow of each node; conditions
    /// and gateways are not evaluated. Callers hold the lock on Gate around every call.
    /// </summary>
    internal sealed class Engine
    {
        public object Gate { get; } = new object();
        public List<Definition> Definitions { get; } = new List<Definition>();
        public List<Instance> Instances { get; } = new List<Instance>();
        public List<FlowNodeInstance> FlowNodeInstances { get; } = new List<FlowNodeInstance>();
        public List<ExternalTask> ExternalTasks { get; } = new List<ExternalTask>();
        public Queue<object> Notifications { get; } = new Queue<object>();

        public Model FindModel(string processModelId)
        {
            return Definitions.SelectMany(d => d.ProcessModels).FirstOrDefault(m => m.ProcessModelId == processModelId);
        }

        public Instance Start(Model model, Node startEvent, string correlationId, JsonElement? token, string userId)
        {
            var instance = new Instance
            {
                ProcessInstanceId = NewId(),
                CorrelationId = string.IsNullOrEmpty(correlationId) ? NewId() : correlationId,
                Model = model,
                OwnerId = userId,
                CreatedAt = DateTimeOffset.UtcNow,
                UpdatedAt = DateTimeOffset.UtcNow,
                StartEventId = startEvent.Id,
                StartToken = token
            };
            Instances.Add(instance);
            Enter(instance, startEvent, token);
            return instance;
        }

        /// <summary>
        /// Goes on from a waiting flow node instance with the token it leaves with.
        /// </summary>
        public void Resume(FlowNodeInstance flowNodeInstance, JsonElement? token)
        {
            flowNodeInstance.State = "finished";
            flowNodeInstance.Tokens.Add(new Token("onExit", DateTimeOffset.UtcNow, token));
            var instance = flowNodeInstance.Instance;
            instance.UpdatedAt = DateTimeOffset.UtcNow;

            var next = flowNodeInstance.Node.Next;
            if (next != null)
            {
                Enter(instance, next, token);
                return;
            }

            instance.State = "finished";
            instance.FinishedAt = DateTimeOffset.UtcNow;
            instance.EndEventId = flowNodeInstance.Node.FlowNodeType == "bpmn:EndEvent" ? flowNodeInstance.Node.Id : null;
            instance.EndToken = token;
        }

        public void Terminate(Instance instance, string userId)
        {
            instance.State = "terminated";
            instance.TerminatedByUserId = userId;
            instance.FinishedAt = instance.UpdatedAt = DateTimeOffset.UtcNow;
            foreach (var open in FlowNodeInstances.Where(f => f.Instance == instance && f.State is "running" or "suspended"))
            {
                open.State = "terminated";
            }
        }

        /// <summary>
        /// Locks up to max open tasks of the topic that no other worker holds a running lock on and
        /// whose payload matches the filter.
        /// </summary>
        public List<ExternalTask> Lock(string workerId, string topic, int max, TimeSpan lockDuration, Regex payloadFilter)
        {
            var now = DateTime.UtcNow;
            var tasks = ExternalTasks.Where(t => t.Topic == topic
                    && t.IsOpen
                    && (t.LockExpirationTime == null || t.LockExpirationTime <= now)
                    && (payloadFilter == null || payloadFilter.IsMatch(t.Payload?.GetRawText() ?? "null")))
                .Take(max)
                .ToList();
            foreach (var task in tasks)
            {
                task.WorkerId = workerId;
                task.LockExpirationTime = now + lockDuration;
            }
            return tasks;
        }

        public void Fail(ExternalTask task, string errorCode, string errorMessage)
        {
            var instance = task.FlowNodeInstance.Instance;
            task.FlowNodeInstance.State = "error";
            instance.State = "error";
            instance.Error = new { Code = errorCode, Message = errorMessage };
            instance.UpdatedAt = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Runs an instance in state error again from the node that failed.
        /// </summary>
        public void Retry(Instance instance)
        {
            var failed = FlowNodeInstances.Last(f => f.Instance == instance && f.State == "error");
            instance.State = "running";
            instance.Error = null;
            Enter(instance, failed.Node, failed.Tokens[0].Payload);
        }

        /// <summary>
        /// Moves on every instance waiting at a catch event of this kind and name, with the payload
        /// as its token.
        /// </summary>
        public void Trigger(string eventType, string eventName, JsonElement? payload, string processInstanceId, string correlationId)
        {
            var waiting = FlowNodeInstances.Where(f => f.State == "suspended"
                    && f.EventType == eventType
                    && f.EventName == eventName
                    && (processInstanceId == null || f.ProcessInstanceId == processInstanceId)
                    && (correlationId == null || f.CorrelationId == correlationId))
                .ToList();
            // A throw event on the way may trigger the same name again and move some of them on
            // first, so each is looked at again before it is resumed.
            foreach (var flowNodeInstance in waiting.Where(f => f.State == "suspended"))
            {
                Resume(flowNodeInstance, payload);
            }
        }

        private void Enter(Instance instance, Node node, JsonElement? token)
        {
            var flowNodeInstance = new FlowNodeInstance
            {
                FlowNodeInstanceId = NewId(),
                Node = node,
                Instance = instance,
                State = "running"
            };
            flowNodeInstance.Tokens.Add(new Token("onEnter", DateTimeOffset.UtcNow, token));
            FlowNodeInstances.Add(flowNodeInstance);

            // User tasks and catch events wait until they are finished or triggered.
            if (node.FlowNodeType == "bpmn:UserTask"
                || (node.EventName != null && node.FlowNodeType is "bpmn:IntermediateCatchEvent" or "bpmn:ReceiveTask"))
            {
                flowNodeInstance.State = "suspended";
                return;
            }

            // A service task with a topic stays running until a worker finishes its external task.
            if (node.Topic != null && node.FlowNodeType == "bpmn:ServiceTask")
            {
                ExternalTasks.Add(new ExternalTask { Id = NewId(), FlowNodeInstance = flowNodeInstance, Payload = token, CreatedAt = DateTimeOffset.UtcNow });
                return;
            }

            // A message or signal throw event is handed out as a notification and moves on the
            // instances that wait for it, as the trigger routes do.
            if (node.EventName != null && node.FlowNodeType == "bpmn:IntermediateThrowEvent")
            {
                Notifications.Enqueue(new
                {
                    node.EventType,
                    node.EventName,
                    instance.CorrelationId,
                    instance.ProcessDefinitionId,
                    instance.ProcessModelId,
                    instance.ProcessModelName,
                    instance.ProcessInstanceId,
                    FlowNodeId = node.Id,
                    FlowNodeName = node.Name,
                    flowNodeInstance.FlowNodeInstanceId,
                    instance.OwnerId,
                    CurrentToken = token
                });
                Trigger(node.EventType, node.EventName, token, null, null);
            }

            Resume(flowNodeInstance, token);
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("D");
        }
    }

    /// <summary>
    /// A process instance, in the JSON names of the library's ProcessInstance.
    /// </summary>
    internal sealed class Instance
    {
        public string ProcessInstanceId { get; init; }
        public string CorrelationId { get; init; }
        public string ProcessDefinitionId => Model.Definition.ProcessDefinitionId;
        public string ProcessModelId => Model.ProcessModelId;
        public string ProcessModelName => Model.ProcessModelName;
        public string Hash => Model.Definition.Hash;
        public string State { get; set; } = "running";
        public object Error { get; set; }
        public string OwnerId { get; init; }
        public string TerminatedByUserId { get; set; }
        public DateTimeOffset CreatedAt { get; init; }
        public DateTimeOffset UpdatedAt { get; set; }
        public DateTimeOffset? FinishedAt { get; set; }
        public string StartEventId { get; init; }
        public JsonElement? StartToken { get; init; }
        public string EndEventId { get; set; }
        public JsonElement? EndToken { get; set; }

        [JsonIgnore]
        public Model Model { get; init; }

        [JsonIgnore]
        public bool HasEnded => State != "running";
    }

    /// <summary>
    /// A flow node instance, in the JSON names of the library's FlowNodeInstance and UserTask.
    /// </summary>
    internal sealed class FlowNodeInstance
    {
        public string FlowNodeInstanceId { get; init; }
        public string FlowNodeId => Node.Id;
        public string FlowNodeType => Node.FlowNodeType;
        public string FlowNodeName => Node.Name;
        public string FlowNodeLane => Node.Lane;
        public string CorrelationId => Instance.CorrelationId;
        public string ProcessModelId => Instance.ProcessModelId;
        public string ProcessInstanceId => Instance.ProcessInstanceId;
        public string State { get; set; }
        public List<Token> Tokens { get; } = new List<Token>();
        public string EventName => Node.EventName;
        public string EventType => Node.EventType;
        public object UserTaskConfig => Node.UserTaskConfig;

        [JsonIgnore] public Node Node { get; init; }
        [JsonIgnore] public Instance Instance { get; init; }
    }

    /// <summary>
    /// An external task, in the JSON names of the library's ExternalTask.
    /// </summary>
    internal sealed class ExternalTask
    {
        public string Id { get; init; }
        public string WorkerId { get; set; }
        public string Topic => FlowNodeInstance.Node.Topic;
        public string FlowNodeInstanceId => FlowNodeInstance.FlowNodeInstanceId;
        public string CorrelationId => FlowNodeInstance.CorrelationId;
        public string ProcessModelId => FlowNodeInstance.ProcessModelId;
        public string ProcessInstanceId => FlowNodeInstance.ProcessInstanceId;
        public string OwnerId => FlowNodeInstance.Instance.OwnerId;
        public JsonElement? Payload { get; init; }
        public DateTime? LockExpirationTime { get; set; }
        public DateTimeOffset CreatedAt { get; init; }

        [JsonIgnore] public FlowNodeInstance FlowNodeInstance { get; init; }

        /// <summary>
        /// A task is open while its flow node instance runs: finishing, failing or terminating
        /// ends it.
        /// </summary>
        [JsonIgnore] public bool IsOpen => FlowNodeInstance.State == "running";
    }

    internal sealed record Token(string Type, DateTimeOffset CreatedAt, JsonElement? Payload);
}
