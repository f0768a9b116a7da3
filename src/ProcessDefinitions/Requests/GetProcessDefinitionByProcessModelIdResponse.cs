/*
 * Sealed container holding one settable ProcessDefinition, shaped the same as
 * GetProcessDefinitionByIdResponse.
 */
namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionByProcessModelIdResponse
    {
        public ProcessDefinition ProcessDefinition { get; set; }
    }
}
