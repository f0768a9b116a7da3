/*
 * Failure result built from an exception: its type name becomes the code, its message the message,
 * and the exception itself the details.
 */
using System;

namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public sealed class ErrorResult : ExternalTaskResult
    {
        public ErrorResult(Exception exception)
        {
            ErrorCode = exception.GetType().Name;
            ErrorMessage = exception.Message;
            ErrorDetails = exception;
        }

        public string ErrorCode { get; }

        public string ErrorMessage { get; }

        public Exception ErrorDetails { get; }
    }
}
