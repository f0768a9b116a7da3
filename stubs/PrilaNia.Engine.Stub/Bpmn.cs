/*
 * Reads BPMN XML into the Definition, Model and Node objects that this stub's engine runs and
 * sends as JSON. Parse checks for a definitions root with an id, hashes the XML with SHA-256 and
 * reads each process. ParseProcess maps each flowNodeRef to the name of its lane, builds the
 * nodes, then links each node to a single Next node; because the flows are walked in reverse, the
 * first flow listed for a source is set last and wins. ParseNode turns the element name into the
 * type name, so serviceTask gives bpmn:ServiceTask, and it reads the topic, the event data and the
 * form fields. Unlike the BPMN standard, a node never has more than one next node, so gateways
 * neither fork nor choose a path by condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Xml.Linq;

namespace PrilaNia.Engine.Stub
{
    /// <summary>
    /// A deployed process definition of the stand-in engine, read from its BPMN XML. Serialized in
    /// the JSON names that the library's ProcessDefinition reads.
    /// </summary>
    internal sealed record Definition
    {
        private static readonly string[] FlowNodeElements =
        {
            "task", "businessRuleTask", "userTask", "exclusiveGateway", "parallelGateway", "serviceTask",
            "startEvent", "endEvent", "intermediateCatchEvent", "intermediateThrowEvent", "scriptTask",
            "boundaryEvent", "callActivity", "subProcess", "manualTask", "complexGateway", "inclusiveGateway",
            "eventBasedGateway", "sendTask", "receiveTask"
        };

        public string ProcessDefinitionId { get; init; }
        public string Xml { get; init; }
        public string Hash { get; init; }
        public DateTimeOffset DeployedAt { get; init; }
        public string DeployedByUserId { get; init; }
        public List<Model> ProcessModels { get; init; }

        /// <summary>
        /// Throws FormatException when the XML does not parse or names no definitions id.
        /// </summary>
        public static Definition Parse(string xml, string userId)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(xml ?? "").Root;
            }
            catch (System.Xml.XmlException e)
            {
                throw new FormatException(e.Message);
            }
            var id = (string)root.Attribute("id");
            if (root.Name.LocalName != "definitions" || string.IsNullOrWhiteSpace(id))
            {
                throw new FormatException("The XML holds no definitions element with an id.");
            }

            var definition = new Definition
            {
                ProcessDefinitionId = id,
                Xml = xml,
                Hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(xml))).ToLowerInvariant(),
                DeployedAt = DateTimeOffset.UtcNow,
                DeployedByUserId = userId,
                ProcessModels = new List<Model>()
            };
            foreach (var process in root.Elements().Where(e => e.Name.LocalName == "process"))
            {
                definition.ProcessModels.Add(ParseProcess(process, root, definition));
            }
            return definition;
        }

        private static Model ParseProcess(XElement process, XElement root, Definition definition)
        {
            var lanes = process.Descendants().Where(e => e.Name.LocalName == "flowNodeRef")
                .GroupBy(e => e.Value.Trim())
                .ToDictionary(g => g.Key, g => (string)g.First().Parent.Attribute("name"));

            var nodes = process.Elements()
                .Where(e => FlowNodeElements.Contains(e.Name.LocalName))
                .Select(e => ParseNode(e, root, lanes))
                .ToList();

            // One path only: each node goes on along its first outgoing sequence flow.
            foreach (var flow in process.Elements().Where(e => e.Name.LocalName == "sequenceFlow").Reverse())
            {
                var source = nodes.FirstOrDefault(n => n.Id == (string)flow.Attribute("sourceRef"));
                if (source != null)
                {
                    source.Next = nodes.FirstOrDefault(n => n.Id == (string)flow.Attribute("targetRef"));
                }
            }

            return new Model
            {
                ProcessModelId = (string)process.Attribute("id"),
                ProcessModelName = (string)process.Attribute("name"),
                IsExecutable = (bool?)process.Attribute("isExecutable") ?? false,
                FlowNodes = nodes,
                Definition = definition
            };
        }

        private static Node ParseNode(XElement element, XElement root, Dictionary<string, string> lanes)
        {
            var localName = element.Name.LocalName;
            var node = new Node
            {
                Id = (string)element.Attribute("id"),
                Name = (string)element.Attribute("name"),
                FlowNodeType = "bpmn:" + char.ToUpperInvariant(localName[0]) + localName.Substring(1),
                Topic = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "topic")?.Value
            };
            node.Lane = lanes.GetValueOrDefault(node.Id);

            // A message or signal definition names the event by the referenced element's name; a
            // receive task refers to its message directly.
            var eventDefinition = element.Elements().FirstOrDefault(e => e.Name.LocalName is "messageEventDefinition" or "signalEventDefinition");
            var messageRef = (string)element.Attribute("messageRef");
            if (eventDefinition != null || messageRef != null)
            {
                var kind = eventDefinition?.Name.LocalName == "signalEventDefinition" ? "signal" : "message";
                var reference = messageRef ?? (string)eventDefinition.Attribute(kind + "Ref");
                var referenced = root.Elements().FirstOrDefault(e => e.Name.LocalName == kind && (string)e.Attribute("id") == reference);
                node.EventType = kind + "Event";
                node.EventName = (string)referenced?.Attribute("name") ?? reference;
            }

            if (localName == "userTask")
            {
                node.UserTaskConfig = new
                {
                    FormFields = element.Descendants().Where(e => e.Name.LocalName == "formField").Select(field => new
                    {
                        Id = (string)field.Attribute("id"),
                        Label = (string)field.Attribute("label"),
                        Type = (string)field.Attribute("type") ?? "string",
                        DefaultValue = (string)field.Attribute("defaultValue"),
                        EnumValues = field.Elements().Where(e => e.Name.LocalName == "value")
                            .Select(value => new { Id = (string)value.Attribute("id"), Name = (string)value.Attribute("name") })
                            .ToList()
                    }).ToList()
                };
            }
            return node;
        }
    }

    /// <summary>
    /// One process of a definition, in the JSON names of the library's ProcessModel.
    /// </summary>
    internal sealed class Model
    {
        public string ProcessModelId { get; init; }
        public string ProcessModelName { get; init; }
        public bool IsExecutable { get; init; }
        public List<Node> FlowNodes { get; init; }
        public IEnumerable<Node> StartEvents => FlowNodes.Where(n => n.FlowNodeType == "bpmn:StartEvent");
        public IEnumerable<Node> EndEvents => FlowNodes.Where(n => n.FlowNodeType == "bpmn:EndEvent");

        [JsonIgnore]
        public Definition Definition { get; init; }
    }

    /// <summary>
    /// A flow node; only id, name and type are sent, the rest tells the stand-in how to run it.
    /// </summary>
    internal sealed class Node
    {
        public string Id { get; init; }
        public string Name { get; init; }
        public string FlowNodeType { get; init; }

        [JsonIgnore] public Node Next { get; set; }
        [JsonIgnore] public string Lane { get; set; }
        [JsonIgnore] public string Topic { get; init; }
        [JsonIgnore] public string EventType { get; set; }
        [JsonIgnore] public string EventName { get; set; }
        [JsonIgnore] public object UserTaskConfig { get; set; }
    }
}
