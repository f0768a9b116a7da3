namespace PrilaNia.Engine.ProcessDefinitions
{
    /// <summary>
    /// The kinds of flow nodes; FlowNodeTypeConversion maps each to the engine's "bpmn:" name.
    /// </summary>
    public enum FlowNodeType
    {
        EmptyActivity,
        BusinessRuleTask,
        UserTask,
        ExclusiveGateway,
        ParallelGateway,
        ServiceTask,
        StartEvent,
        EndEvent,
        IntermediateCatchEvent,
        IntermediateThrowEvent,
        ScriptTask,
        BoundaryEvent,
        CallActivity,
        SubProcess,
        ManualTask,
        ComplexGateway,
        InclusiveGateway,
        EventBasedGateway,
        SendTask,
        ReceiveTask
    }
}
