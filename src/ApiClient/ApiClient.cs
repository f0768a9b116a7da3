/*
 * Sends typed requests over an injected HttpClient. Each request validates itself and supplies a
 * method, URI and payload, which become a JSON request message carrying a bearer token from the
 * caller's identity. The response must have a success status. Its body is then deserialized into
 * the request's payload type, unless that type is NoPayload, in which case the default value is
 * returned. The injected serializer handles JSON in both directions.
 */
using PrilaNia.Engine.Events;
using PrilaNia.Engine.Identities;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ApiClient;

public sealed class ApiClient : IApiClient
{
    private readonly HttpClient httpClient;
    private readonly IApiRequestSerializer apiRequestSerializer;

    public ApiClient(
        HttpClient httpClient,
        IApiRequestSerializer apiRequestSerializer)
    {
        this.httpClient = httpClient;
        this.apiRequestSerializer = apiRequestSerializer;
    }

    public async Task<TResponsePayload> SendAsync<TResponsePayload>(
        IIdentity identity,
        BaseRequest<TResponsePayload> request)
    {
        // Validation runs before any message is built, so an invalid request throws without a
        // network call.
        request.EnsureIsValid();
        var (httpMethod, uri, payload) = request.BuildRequestData();

        var requestMessage = BuildRequestMessage(identity, httpMethod, uri, payload);

        // ResponseHeadersRead returns once headers arrive; the body is read later in
        // HandleResponseAsync. The response is disposed here, on every path.
        using var responseMessage = await httpClient.SendAsync(
            requestMessage,
            HttpCompletionOption.ResponseHeadersRead,
            request.StopToken);

        return await this.HandleResponseAsync<TResponsePayload>(responseMessage);
    }

    private HttpRequestMessage BuildRequestMessage(
        IIdentity identity,
        HttpMethod httpMethod,
        Uri uri,
        object payload)
    {
        // Trimming both sides leaves exactly one slash at the join. With base path "/api/" and uri
        // "/tasks", "/api" and "tasks" give "/api/tasks". The relative result is resolved against
        // the client's BaseAddress.
        var basePath = httpClient.BaseAddress.PathAndQuery.TrimEnd('/');
        var relativePath = uri.ToString().TrimStart('/');
        var requestUri = new Uri(basePath + "/" + relativePath, UriKind.Relative);

        var requestMessage = new HttpRequestMessage(httpMethod, requestUri)
        {
            Headers =
            {
                Accept =
                {
                    new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"),
                },
            },
        };

        // Null and NoPayload.Instance both mean no body, so no Content is attached.
        if (payload is not null && payload != NoPayload.Instance)
        {
            var json = apiRequestSerializer.SerializeRequestBody<object>(payload);
            requestMessage.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        }

        // A null identity or a blank token throws here, after the message is built but before
        // anything is sent.
        if (string.IsNullOrWhiteSpace(identity?.Token))
        {
            throw new InvalidOperationException("Identity token is not present.");
        }

        requestMessage.Headers.Authorization =
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", identity.Token);

        return requestMessage;
    }

    private async Task<TResponse> HandleResponseAsync<TResponse>(
        HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            // The error body is read and put into the exception message, so the server's reason
            // reaches the caller.
            var errorContent = await response.Content.ReadAsStringAsync();
            throw new HttpRequestException($"Request failed with status code {(int)response.StatusCode} ({response.StatusCode}): {errorContent}");
        }

        var stream = await response.Content.ReadAsStreamAsync();

        TResponse responseBody = default;

        // For NoPayload no body is deserialized, and default is returned.
        if (typeof(TResponse) != typeof(NoPayload))
        {
            responseBody = await apiRequestSerializer.DeserializeResponseBody<TResponse>(stream);
        }

        return responseBody;
    }
}
