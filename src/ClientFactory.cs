namespace PrilaNia.Engine
{
    /// <summary>
    /// Factory class for CallbackClients and SubscriptionTokenProviders
    /// </summary>
    public static class ClientFactory
    {
        /// <summary>
        /// Create calback client for the PrilaNia Engine API
        /// </summary>
        /// <param name="prilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <returns></returns>
        public static ApiClient.IApiClient Create(System.Uri prilaNiaEngineUrl)
        {
            // Only absolute addresses are accepted, because the address becomes the HttpClient
            // base address that every relative request URI is resolved against. A null address
            // fails here with ArgumentException, not ArgumentNullException.
            if (prilaNiaEngineUrl == null || !prilaNiaEngineUrl.IsAbsoluteUri)
            {
                throw new System.ArgumentException("The PrilaNiaEngine address is not valid.", nameof(prilaNiaEngineUrl));
            }

            // Each call creates its own HttpClient, so every client built by this factory owns a
            // separate connection pool and base address.
            var httpClient = new System.Net.Http.HttpClient
            {
                BaseAddress = prilaNiaEngineUrl
            };

            // All API clients share the default request serializer, so payloads are shaped the
            // same way across every client.
            return new ApiClient.ApiClient(httpClient, ApiClient.ApiRequestSerializer.Default);
        }

        /// <summary>
        /// Create an application info client to read the application info from the engine
        /// </summary>
        /// <param name="PrilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <param name="identityAccessor">An object containing the identity. If null an anonymous identity will be set.</param>
        /// <returns></returns>
        public static ApplicationInfo.IApplicationInfoClient CreateApplicationInfoClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // When no identity accessor is given, a new anonymous accessor is used, so requests
            // are sent without a user identity.
            return new ApplicationInfo.ApplicationInfoClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Create the process definition client to read the process definition data from the engine
        /// </summary>
        /// <param name="PrilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <param name="identityAccessor">An object containing the identity. If null an anonymous identity will be set.</param>
        /// <returns></returns>
        public static ProcessDefinitions.IProcessDefinitionsClient CreateProcessDefinitionsClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // Builds a fresh API client for this address, with the same anonymous fallback as the
            // other factory methods.
            return new ProcessDefinitions.ProcessDefinitionsClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Create the process instances client to read the process instance data from the engine
        /// </summary>
        /// <param name="PrilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <param name="identityAccessor">An object containing the identity. If null an anonymous identity will be set.</param>
        /// <returns></returns>
        public static ProcessInstances.IProcessInstancesClient CreateProcessInstancesClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // Builds a fresh API client for this address, with the same anonymous fallback as the
            // other factory methods.
            return new ProcessInstances.ProcessInstancesClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Create the flow node instance client to load flow node instances from the engine
        /// </summary>
        /// <param name="PrilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <param name="identityAccessor">An object containing the identity. If null an anonymous identity will be set.</param>
        /// <returns></returns>
        public static FlowNodeInstances.IFlowNodeInstancesClient CreateFlowNodeInstancesClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // Builds a fresh API client for this address, with the same anonymous fallback as the
            // other factory methods.
            return new FlowNodeInstances.FlowNodeInstancesClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Creates the external task client on top of a new external task API client. Without a
        /// logger factory, logging goes to the null logger factory, so nothing is logged.
        /// </summary>
        public static ExternalTasks.IExternalTaskClient CreateExternalTaskClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory = null)
        {
            // The identity fallback is applied here and applied again inside
            // CreateExternalTaskApiClient, so passing null is handled either way.
            return new ExternalTasks.ExternalTaskClient(
                CreateExternalTaskApiClient(PrilaNiaEngineUrl, identityAccessor ?? new Identities.AnonymousIdentityAccessor()),
                loggerFactory ?? Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
        }

        /// <summary>
        /// Creates the low-level external task API client that CreateExternalTaskClient wraps.
        /// </summary>
        public static ExternalTasks.IExternalTaskApiClient CreateExternalTaskApiClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            return new ExternalTasks.ExternalTaskApiClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Create the user task client to process user tasks.
        /// </summary>
        /// <param name="PrilaNiaEngineUrl">The Url including proocol and context path for the prilaNia engine i.e.: http://localhost:12345/atlas_engine/api/v1</param>
        /// <param name="identityAccessor">An object containing the identity. If null an anonymous identity will be set.</param>
        /// <returns></returns>
        public static UserTasks.IUserTaskClient CreateUserTaskClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // Builds a fresh API client for this address, with the same anonymous fallback as the
            // other factory methods.
            return new UserTasks.UserTaskClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor());
        }

        /// <summary>
        /// Creates the event client, which wraps an event API client bound to a new API client.
        /// </summary>
        public static Events.IEventClient CreateEventClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // The event client receives only the API wrapper; the identity is bound to the
            // wrapper.
            return new Events.EventClient(
                new Events.EventApiClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor()));
        }

        /// <summary>
        /// This factory method is internal, so it is not part of the public factory surface.
        /// </summary>
        internal static Events.IntermediateEvents.IIntermediateEventClient CreateIntermediateEventClient(System.Uri PrilaNiaEngineUrl, Identities.IIdentityAccessor identityAccessor = null)
        {
            // The second constructor argument is passed as null.
            return new Events.IntermediateEvents.IntermediateEventClient(
                new Events.IntermediateEvents.IntermediateEventApiClient(Create(PrilaNiaEngineUrl), identityAccessor ?? new Identities.AnonymousIdentityAccessor()),
                null);
        }
    }
}
