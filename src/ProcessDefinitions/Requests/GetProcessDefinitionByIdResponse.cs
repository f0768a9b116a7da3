/*
 * Sealed container whose only member is a settable ProcessDefinition property.
 */
namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionByIdResponse
    {
        public ProcessDefinition ProcessDefinition { get; set; }
    }
}
