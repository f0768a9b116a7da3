/*
 * Describes which external tasks a worker subscribes to: a required topic and an optional payload
 * regex. Both are set through fluent methods, and Validate checks them before a worker is built.
 */
using System;
using PrilaNia.Engine.Configuration;

namespace PrilaNia.Engine.ExternalTasks
{
    public sealed class ExternalTaskSpecification : IValidatable
    {
        /// <summary>
        /// The optional topic of the external task.
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// An optional regex for filtering what external task's payload this worker accepts.
        /// </summary>
        public string PayloadFilter { get; set; }

        /// <summary>
        /// Rejects null, empty or whitespace topics at once and returns the same instance for
        /// chaining.
        /// </summary>
        public ExternalTaskSpecification WithTopic(string topic)
        {
            if (string.IsNullOrWhiteSpace(topic))
            {
                throw new ArgumentException("Topic is invalid.");
            }
            Topic = topic;
            return this;
        }

        public ExternalTaskSpecification WherePayloadMatches(string regex)
        {
            if (string.IsNullOrWhiteSpace(regex))
            {
                throw new ArgumentException("RegEx is invalid.");
            }
            PayloadFilter = regex;
            return this;
        }

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(Topic))
            {
                throw new ArgumentException("Topic is invalid.");
            }
            // Null means no filter, so only an exactly empty string is rejected here;
            // WherePayloadMatches already rejects whitespace as well.
            if (PayloadFilter == string.Empty)
            {
                throw new ArgumentException("RegEx is empty, leave null to ignore.");
            }
        }
    }
}
