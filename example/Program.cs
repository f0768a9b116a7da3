// The library's round trip against an engine: upload the Order model shipped beside this file,
// start an instance, finish its user task, let a worker handle its service task, and print the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine;
using PrilaNia.Engine.ExternalTasks;
using PrilaNia.Engine.ProcessInstances;
using PrilaNia.Engine.UserTasks;
using PrilaNia.Engine.UserTasks.Requests;

if (args.Length < 1 || !Uri.TryCreate(args[0], UriKind.Absolute, out var engineAddress))
{
    Console.Error.WriteLine("Usage: dotnet run --project example -- <engine address, e.g. http://127.0.0.1:5000/> [quantity, default 3]");
    return 1;
}
var quantity = args.Length > 1 ? int.Parse(args[1]) : 3;

var info = await ClientFactory.CreateApplicationInfoClient(engineAddress).GetApplicationInfoAsync();
Console.WriteLine($"Engine: {info.Name} {info.Version}");

var definitions = ClientFactory.CreateProcessDefinitionsClient(engineAddress);
await definitions.UploadProcessDefinitionAsync(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Order.bpmn")), overwriteExisting: true);
var started = await definitions.StartProcessInstanceAsync("Order", initialToken: new Order { Quantity = quantity });
Console.WriteLine($"Started process instance {started.ProcessInstanceId} with quantity {quantity}");

// The worker prices each order that reaches the service task with the topic "price-order".
var worker = ClientFactory.CreateExternalTaskClient(engineAddress).SubscribeToExternalTaskTopic("price-order",
    s => s.UseHandlerMethod((Order order, ExternalTask task, CancellationToken token) => new { order.Quantity, Total = order.Quantity * 2.5m }));
await worker.StartAsync();

var userTasks = ClientFactory.CreateUserTaskClient(engineAddress);
var review = (await userTasks.QueryAsync(q =>
{
    q.FilterByProcessInstanceId(started.ProcessInstanceId);
    q.FilterByState(UserTaskState.Suspended);
})).Single();
var order = review.Tokens[TokenType.OnEnter].Payload.GetPayload<Order>();
await userTasks.FinishUserTaskAsync(review, new UserTaskResult(new Dictionary<string, object> { ["approved"] = true, ["quantity"] = order.Quantity }));
Console.WriteLine($"Finished user task '{review.Name}'");

var instances = ClientFactory.CreateProcessInstancesClient(engineAddress);
ProcessInstance instance;
while ((instance = (await instances.QueryAsync(q => q.FilterByProcessInstanceId(started.ProcessInstanceId))).Single()).State == ProcessState.Running)
{
    await Task.Delay(100);
}
worker.Stop();

Console.WriteLine($"State: {instance.State}");
Console.WriteLine($"End token: {instance.EndToken?.RawPayload}");
return instance.State == ProcessState.Finished ? 0 : 1;

/// <summary>
/// The order that the instance's token carries.
/// </summary>
internal sealed class Order
{
    public int Quantity { get; set; }
}
