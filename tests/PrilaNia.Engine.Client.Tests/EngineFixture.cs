using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using PrilaNia.Engine.Stub;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    /// <summary>
    /// Starts a stand-in engine in process, on a free loopback port: once for the "engine"
    /// collection, and once for each test of a class that owns one.
    /// </summary>
    public sealed class EngineFixture : IDisposable
    {
        private readonly WebApplication engine = StubEngine.Start("http://127.0.0.1:0");

        public Uri Address => new Uri(engine.Urls.First() + "/");

        public void Dispose()
        {
            // Long polls that clients left open are cut off after a second.
            engine.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Deploys one process whose nodes follow each other in the given order and returns its
        /// process model id, which is new for every call. Message and signal elements go to the
        /// definitions level.
        /// </summary>
        public async Task<string> DeployAsync(params string[] elements)
        {
            var processModelId = "p" + Guid.NewGuid().ToString("N");
            var nodes = elements.Where(e => !IsEventElement(e)).ToList();
            var ids = nodes.Select(n => Regex.Match(n, "id=\"([^\"]+)\"").Groups[1].Value).ToList();
            var flows = ids.Skip(1).Select((id, i) => $"<bpmn:sequenceFlow id=\"f{i}\" sourceRef=\"{ids[i]}\" targetRef=\"{id}\"/>");
            var xml = "<bpmn:definitions xmlns:bpmn=\"http://www.omg.org/spec/BPMN/20100524/MODEL\" " +
                      $"xmlns:x=\"urn:x\" id=\"{processModelId}_definition\">" +
                      string.Concat(elements.Where(IsEventElement)) +
                      $"<bpmn:process id=\"{processModelId}\" name=\"Model {processModelId}\" isExecutable=\"true\">" +
                      string.Concat(nodes) + string.Concat(flows) +
                      "</bpmn:process></bpmn:definitions>";

            await ClientFactory.CreateProcessDefinitionsClient(Address).UploadProcessDefinitionAsync(xml, false);
            return processModelId;
        }

        private static bool IsEventElement(string element)
        {
            return element.StartsWith("<bpmn:message ") || element.StartsWith("<bpmn:signal ");
        }
    }

    [CollectionDefinition("engine")]
    public sealed class EngineCollection : ICollectionFixture<EngineFixture>
    {
    }
}
