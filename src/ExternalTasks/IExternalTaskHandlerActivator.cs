using System;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Creates the handler of the given type for each task.
    /// </summary>
    public interface IExternalTaskHandlerActivator
    {
        object Activate(Type handlerType);
    }
}
