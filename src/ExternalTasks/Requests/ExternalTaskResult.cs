/*
 * Base for task results; the internal constructor keeps subclasses within this assembly.
 */
namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public abstract class ExternalTaskResult
    {
        internal ExternalTaskResult()
        { }
    }
}
