// Starts the stand-in engine (see StubEngine) at the address given with --urls; --authority sets
// the authority address that it reports.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
var app = PrilaNia.Engine.Stub.StubEngine.Start(settings["urls"] ?? "http://127.0.0.1:5000", settings["authority"]);
System.Console.WriteLine("Stand-in engine listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();
