/*
 * Maps FlowNodeType values to and from the bpmn-prefixed strings used in JSON, e.g. UserTask and
 * "bpmn:UserTask". One hand-written table is the source, and the reverse table is built from it,
 * so a mapping added there serves both directions. Unknown input in either direction raises
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaNia.Engine.ProcessDefinitions;

namespace PrilaNia.Engine.ApiClient
{
    public static class FlowNodeTypeConversion
    {
        private static readonly IDictionary<FlowNodeType, string> EnumToContractMap = new Dictionary<FlowNodeType, string>
        {
            { FlowNodeType.EmptyActivity, "bpmn:Task" },
            { FlowNodeType.BusinessRuleTask, "bpmn:BusinessRuleTask" },
            { FlowNodeType.UserTask, "bpmn:UserTask" },
            { FlowNodeType.ExclusiveGateway, "bpmn:ExclusiveGateway" },
            { FlowNodeType.ParallelGateway, "bpmn:ParallelGateway" },
            { FlowNodeType.ServiceTask, "bpmn:ServiceTask" },
            { FlowNodeType.StartEvent, "bpmn:StartEvent" },
            { FlowNodeType.EndEvent, "bpmn:EndEvent" },
            { FlowNodeType.IntermediateCatchEvent, "bpmn:IntermediateCatchEvent" },
            { FlowNodeType.IntermediateThrowEvent, "bpmn:IntermediateThrowEvent" },
            { FlowNodeType.ScriptTask, "bpmn:ScriptTask" },
            { FlowNodeType.BoundaryEvent, "bpmn:BoundaryEvent" },
            { FlowNodeType.CallActivity, "bpmn:CallActivity" },
            { FlowNodeType.SubProcess, "bpmn:SubProcess" },
            { FlowNodeType.ManualTask, "bpmn:ManualTask" },
            { FlowNodeType.ComplexGateway, "bpmn:ComplexGateway" },
            { FlowNodeType.InclusiveGateway, "bpmn:InclusiveGateway" },
            { FlowNodeType.EventBasedGateway, "bpmn:EventBasedGateway" },
            { FlowNodeType.SendTask, "bpmn:SendTask" },
            { FlowNodeType.ReceiveTask, "bpmn:ReceiveTask" }
        };

        /// <summary>
        /// Static fields initialize in textual order, so this has to stay below EnumToContractMap.
        /// ToDictionary would also throw when the type is first used if two enum values shared a
        /// string.
        /// </summary>
        private static readonly IDictionary<string, FlowNodeType> ContractToEnumMap =
            EnumToContractMap.ToDictionary(p => p.Value, p => p.Key);

        public static FlowNodeType FromString(string contract)
        {
            // The blank check comes first because Dictionary.TryGetValue throws on a null key, so
            // null, "" and "  " all end in the ArgumentException below. Matching is
            // case-sensitive, so "bpmn:usertask" is rejected.
            if (!string.IsNullOrWhiteSpace(contract)
                && ContractToEnumMap.TryGetValue(contract, out var value))
            {
                return value;
            }

            throw new ArgumentException("FlowNodeType '" + contract + "' is invalid.");
        }

        public static string ToString(FlowNodeType value)
        {
            // An enum member missing from the table, or an integer cast to FlowNodeType, throws
            // instead of falling back to the enum name.
            if (EnumToContractMap.TryGetValue(value, out var contract))
            {
                return contract;
            }

            throw new ArgumentException($"FlowNodeType '{value}' is invalid.");
        }
    }
}
