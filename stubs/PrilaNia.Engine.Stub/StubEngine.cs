using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;

namespace PrilaNia.Engine.Stub
{
    /// <summary>
    /// A stand-in for the process engine, which can't be had here: a small HTTP server that serves
    /// the routes the library calls, written from what the library sends and reads. All state is in
    /// memory behind one lock. Sign-in is not rebuilt: the user id of a bearer token is the token
    /// text itself. Unknown ids answer 404, bad input 400 and a conflict 409.
    /// </summary>
    public static class StubEngine
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(20);

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        /// <summary>
        /// Starts the stand-in at the address, e.g. http://127.0.0.1:5000 (port 0 takes a free
        /// port; the app's Urls then tell which). The authority address defaults to its own.
        /// </summary>
        public static WebApplication Start(string address, string authorityAddress = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(address);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var engine = new Engine();

            app.Use(async (context, next) =>
            {
                if (string.IsNullOrWhiteSpace(UserOf(context)))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next(context);
            });

            var api = app.MapGroup("/" + ApplicationInfo.Constants.BaseUri);
            MapApplicationInfo(api, app, authorityAddress);
            MapProcessDefinitions(api, engine);
            MapProcessInstances(api, engine);
            MapEvents(api, engine);
            MapExternalTasks(api, engine);

            // Answers the next notification not yet handed out, as soon as there is one.
            api.MapGet("/notifications/long_polling/intermediate_throw_event_triggered", async (HttpContext context) =>
            {
                object notification = null;
                await WaitUntilAsync(engine, () => engine.Notifications.TryDequeue(out notification), Timeout.InfiniteTimeSpan, context.RequestAborted);
                return Locked(engine, () => Json(notification));
            });

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private static void MapApplicationInfo(RouteGroupBuilder api, WebApplication app, string authorityAddress)
        {
            var assembly = Assembly.GetExecutingAssembly().GetName();
            api.MapGet("/info", () => new
            {
                Id = assembly.Name,
                Name = assembly.Name,
                PackageName = assembly.Name,
                Version = assembly.Version.ToString(),
                AuthorityUrl = authorityAddress ?? app.Urls.First(),
                AllowAnonymousRootAccess = true,
                LoadedExtensions = Array.Empty<object>()
            });
            api.MapGet("/authority", () => Json(authorityAddress ?? app.Urls.First()));
        }

        private static void MapProcessDefinitions(RouteGroupBuilder api, Engine engine)
        {
            api.MapPost("/process_definitions", (DeployBody body, HttpContext context) => Locked(engine, () =>
            {
                Definition definition;
                try
                {
                    definition = Definition.Parse(body.Xml, UserOf(context));
                }
                catch (FormatException e)
                {
                    return Results.BadRequest(e.Message);
                }
                var existing = engine.Definitions.FindIndex(d => d.ProcessDefinitionId == definition.ProcessDefinitionId);
                if (existing >= 0 && !body.OverwriteExisting)
                {
                    return Results.Conflict($"Process definition '{definition.ProcessDefinitionId}' already exists.");
                }
                if (existing >= 0)
                {
                    engine.Definitions.RemoveAt(existing);
                }
                engine.Definitions.Add(definition);
                return Json(new { });
            }));

            api.MapGet("/process_definitions", (bool includeXml) => Locked(engine,
                () => Json(new { ProcessDefinitions = engine.Definitions.Select(d => Describe(d, includeXml)).ToList() })));

            api.MapGet("/process_definitions/{id}", (string id, bool includeXml) => Locked(engine,
                () => Found(engine.Definitions.FirstOrDefault(d => d.ProcessDefinitionId == id), "Process definition", id, d => Json(Describe(d, includeXml)))));

            api.MapGet("/process_models/{id}/process_definition", (string id, bool includeXml) => Locked(engine,
                () => Found(engine.FindModel(id), "Process model", id, m => Json(Describe(m.Definition, includeXml)))));

            api.MapPost("/process_models/{id}/start", async (string id, StartBody body, HttpContext context) =>
            {
                Instance instance = null;
                var started = Locked(engine, () => Found(engine.FindModel(id), "Process model", id, model =>
                {
                    var startEvents = model.StartEvents.ToList();
                    var startEvent = string.IsNullOrEmpty(body.StartEventId) && startEvents.Count == 1
                        ? startEvents[0]
                        : startEvents.FirstOrDefault(n => n.Id == body.StartEventId);
                    if (startEvent == null)
                    {
                        return string.IsNullOrEmpty(body.StartEventId)
                            ? Results.BadRequest($"Process model '{id}' has {startEvents.Count} start events; name one.")
                            : Results.NotFound($"Start event '{body.StartEventId}' not found.");
                    }
                    instance = engine.Start(model, startEvent, body.CorrelationId, body.InitialToken, UserOf(context));
                    return null;
                }));
                if (started != null)
                {
                    return started;
                }
                if (body.ReturnOption != 2)
                {
                    return Json(new { instance.ProcessInstanceId, instance.CorrelationId });
                }

                // Answers once the instance has ended, or never, if the caller gives up first.
                await WaitUntilAsync(engine, () => instance.HasEnded, Timeout.InfiniteTimeSpan, context.RequestAborted);
                return Locked(engine, () => Json(new { instance.ProcessInstanceId, instance.CorrelationId, instance.EndEventId, TokenPayload = instance.EndToken }));
            });
        }

        private static void MapProcessInstances(RouteGroupBuilder api, Engine engine)
        {
            api.MapGet("/process_instances/query", (HttpContext context) => Locked(engine, () =>
            {
                var query = ParseQuery(context);
                var matches = engine.Instances.Where(i =>
                    Keeps(query, "processInstanceId", i.ProcessInstanceId)
                    && Keeps(query, "correlationId", i.CorrelationId)
                    && Keeps(query, "processDefinitionId", i.ProcessDefinitionId)
                    && Keeps(query, "processModelId", i.ProcessModelId)
                    && Keeps(query, "processModelName", i.ProcessModelName)
                    && Keeps(query, "processModelHash", i.Hash)
                    && Keeps(query, "ownerId", i.OwnerId)
                    && Keeps(query, "state", i.State)
                    && Keeps(query, "parentProcessInstanceId", null)
                    && Keeps(query, "terminatedByUserId", i.TerminatedByUserId)
                    && KeepsTime(query, "created", i.CreatedAt)
                    && KeepsTime(query, "updated", i.UpdatedAt)
                    && KeepsTime(query, "finished", i.FinishedAt));
                var (page, totalCount) = Page(matches, query);
                return Json(new { ProcessInstances = page, TotalCount = totalCount });
            }));

            api.MapPut("/process_instances/{id}/terminate", (string id, HttpContext context) => Locked(engine,
                () => Found(engine.Instances.FirstOrDefault(i => i.ProcessInstanceId == id), "Process instance", id, instance =>
                {
                    if (instance.State is "finished" or "terminated")
                    {
                        return Results.Conflict($"Process instance '{id}' has already ended.");
                    }
                    engine.Terminate(instance, UserOf(context));
                    return Json(new { });
                })));

            api.MapPut("/process_instances/{id}/retry", (string id) => Locked(engine,
                () => Found(engine.Instances.FirstOrDefault(i => i.ProcessInstanceId == id), "Process instance", id, instance =>
                {
                    if (instance.State != "error")
                    {
                        return Results.Conflict($"Process instance '{id}' is {instance.State}, not in error.");
                    }
                    engine.Retry(instance);
                    return Json(new { });
                })));

            api.MapGet("/flow_node_instances", (HttpContext context) => Locked(engine, () =>
            {
                var query = ParseQuery(context);
                var matches = engine.FlowNodeInstances.Where(f =>
                    Keeps(query, "flowNodeType", f.FlowNodeType)
                    && Keeps(query, "flowNodeId", f.FlowNodeId)
                    && Keeps(query, "flowNodeInstanceId", f.FlowNodeInstanceId)
                    && Keeps(query, "state", f.State)
                    && Keeps(query, "processInstanceId", f.ProcessInstanceId)
                    && Keeps(query, "processModelId", f.ProcessModelId)
                    && Keeps(query, "correlationId", f.CorrelationId));
                var (page, totalCount) = Page(matches, query);
                return Json(new { FlowNodeInstances = page, TotalCount = totalCount });
            }));

            api.MapPut("/user_tasks/{id}/finish", (string id, JsonElement result) => Locked(engine,
                () => Found(engine.FlowNodeInstances.FirstOrDefault(f => f.FlowNodeInstanceId == id && f.FlowNodeType == "bpmn:UserTask"), "User task", id, userTask =>
                {
                    if (userTask.State != "suspended")
                    {
                        return Results.Conflict($"User task '{id}' is {userTask.State}, not suspended.");
                    }
                    engine.Resume(userTask, result);
                    return Json(new { });
                })));
        }

        private static void MapEvents(RouteGroupBuilder api, Engine engine)
        {
            api.MapPost("/messages/{name}/trigger", (string name, JsonElement payload, HttpContext context) => Locked(engine, () =>
            {
                var query = ParseQuery(context);
                engine.Trigger("messageEvent", name, payload, query.GetValueOrDefault("process_instance_id")?[0], query.GetValueOrDefault("custom_correlation_id")?[0]);
                return Json(new { });
            }));

            api.MapPost("/signals/{name}/trigger", (string name, JsonElement payload, HttpContext context) => Locked(engine, () =>
            {
                engine.Trigger("signalEvent", name, payload, null, ParseQuery(context).GetValueOrDefault("custom_correlation_id")?[0]);
                return Json(new { });
            }));
        }

        private static void MapExternalTasks(RouteGroupBuilder api, Engine engine)
        {
            api.MapPost("/external_tasks/fetch_and_lock", async (FetchAndLockBody body, HttpContext context) =>
            {
                Regex payloadFilter;
                try
                {
                    payloadFilter = body.filter_payload_to == null ? null : new Regex(body.filter_payload_to);
                }
                catch (ArgumentException e)
                {
                    return Results.BadRequest(e.Message);
                }

                // Waits for a task up to the long polling timeout, then answers an empty list.
                List<ExternalTask> locked = null;
                await WaitUntilAsync(engine,
                    () => (locked = engine.Lock(body.worker_id, body.topic_name, body.max_tasks, TimeSpan.FromMilliseconds(body.lock_duration), payloadFilter)).Count > 0,
                    TimeSpan.FromMilliseconds(body.long_polling_timeout),
                    context.RequestAborted);
                return Locked(engine, () => Json(locked));
            });

            api.MapPut("/external_tasks/{id}/extend_lock", (string id, ExtendLockBody body) => Locked(engine,
                () => Held(engine, id, body.worker_id, task =>
                {
                    task.LockExpirationTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(body.new_duration);
                    return Json(new { });
                })));

            api.MapPut("/external_tasks/{id}/finish", (string id, FinishBody body) => Locked(engine,
                () => Held(engine, id, body.worker_id, task =>
                {
                    engine.Resume(task.FlowNodeInstance, body.variables);
                    return Json(new { });
                })));

            api.MapPut("/external_tasks/{id}/error", (string id, ErrorBody body) => Locked(engine,
                () => Held(engine, id, body.worker_id, task =>
                {
                    engine.Fail(task, body.error?.ErrorCode, body.error?.ErrorMessage);
                    return Json(new { });
                })));
        }

        /// <summary>
        /// Hands on an open external task that the worker holds; another worker's task or an ended
        /// one is a conflict.
        /// </summary>
        private static IResult Held(Engine engine, string id, string workerId, Func<ExternalTask, IResult> handle)
        {
            return Found(engine.ExternalTasks.FirstOrDefault(t => t.Id == id), "External task", id, task =>
                !task.IsOpen ? Results.Conflict($"External task '{id}' has ended.")
                : task.WorkerId != workerId ? Results.Conflict($"External task '{id}' is locked by another worker.")
                : handle(task));
        }

        private static IResult Locked(Engine engine, Func<IResult> handle)
        {
            lock (engine.Gate)
            {
                return handle();
            }
        }

        /// <summary>
        /// Writes the answer at once, so that it is read while the caller still holds the lock.
        /// </summary>
        private static IResult Json(object value)
        {
            return Results.Text(JsonSerializer.Serialize(value, JsonOptions), "application/json");
        }

        private static IResult Found<T>(T item, string kind, string id, Func<T, IResult> handle)
            where T : class
        {
            return item == null ? Results.NotFound($"{kind} '{id}' not found.") : handle(item);
        }

        /// <summary>
        /// Checks the condition under the lock until it holds, the timeout runs out or the caller
        /// gives up; returns whether it held.
        /// </summary>
        internal static async Task<bool> WaitUntilAsync(Engine engine, Func<bool> condition, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                lock (engine.Gate)
                {
                    if (condition())
                    {
                        return true;
                    }
                }
                if (timeout != Timeout.InfiniteTimeSpan && waited.Elapsed >= timeout)
                {
                    return false;
                }
                await Task.Delay(PollInterval, cancellationToken);
            }
        }

        private static Definition Describe(Definition definition, bool includeXml)
        {
            return includeXml ? definition : definition with { Xml = null };
        }

        private static string UserOf(HttpContext context)
        {
            var authorization = context.Request.Headers.Authorization.ToString();
            return authorization.StartsWith("Bearer ", StringComparison.Ordinal) ? authorization.Substring(7).Trim() : null;
        }

        /// <summary>
        /// Reads the raw query: each value is split at its commas before it is unescaped, so an
        /// escaped comma stays inside its value.
        /// </summary>
        private static Dictionary<string, string[]> ParseQuery(HttpContext context)
        {
            return context.Request.QueryString.Value.TrimStart('?')
                .Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split('=', 2))
                .GroupBy(pair => Uri.UnescapeDataString(pair[0]))
                .ToDictionary(
                    g => g.Key,
                    g => g.SelectMany(pair => pair.Length < 2 ? new[] { "" } : pair[1].Split(',').Select(Uri.UnescapeDataString)).ToArray());
        }

        /// <summary>
        /// Values of one filter are alternatives; a filter that is not given keeps everything.
        /// </summary>
        private static bool Keeps(Dictionary<string, string[]> query, string name, string value)
        {
            return !query.TryGetValue(name, out var values) || values.Contains(value);
        }

        private static bool KeepsTime(Dictionary<string, string[]> query, string prefix, DateTimeOffset? time)
        {
            return KeepsTime(query, prefix + "Before", time, c => c < 0)
                && KeepsTime(query, prefix + "At", time, c => c == 0)
                && KeepsTime(query, prefix + "After", time, c => c > 0);
        }

        private static bool KeepsTime(Dictionary<string, string[]> query, string name, DateTimeOffset? time, Func<int, bool> keeps)
        {
            return !query.TryGetValue(name, out var values)
                || (time.HasValue && values.Any(v => DateTimeOffset.TryParse(v, out var t) && keeps(time.Value.CompareTo(t))));
        }

        /// <summary>
        /// Applies offset and limit (limit 0: all) and counts all matches.
        /// </summary>
        private static (List<T> Page, int TotalCount) Page<T>(IEnumerable<T> matches, Dictionary<string, string[]> query)
        {
            var all = matches.ToList();
            var offset = int.TryParse(query.GetValueOrDefault("offset")?[0], out var o) ? o : 0;
            var limit = int.TryParse(query.GetValueOrDefault("limit")?[0], out var l) ? l : 0;
            var page = all.Skip(offset);
            return ((limit > 0 ? page.Take(limit) : page).ToList(), all.Count);
        }

        private sealed record DeployBody(string Xml, bool OverwriteExisting);

        // The external task bodies are named as the library sends them.
        private sealed record FetchAndLockBody(string worker_id, string topic_name, int max_tasks, int long_polling_timeout, int lock_duration, string filter_payload_to);

        private sealed record ExtendLockBody(string worker_id, int new_duration);

        private sealed record FinishBody(string worker_id, JsonElement? variables);

        private sealed record ErrorBody(string worker_id, ErrorDetails error);

        private sealed record ErrorDetails(string ErrorCode, string ErrorMessage);

        private sealed record StartBody(string StartEventId, int ReturnOption, string CorrelationId, JsonElement? InitialToken);
    }
}
