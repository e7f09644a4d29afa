using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MagentoServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace evderel.Tests
{
    /// <summary>
    /// A fresh store (the server stand-in, in this process) and a data folder for the app, which
    /// runs as the start program does, driven by typed commands as a person drives it.
    /// </summary>
    public sealed class AppRun : IAsyncLifetime
    {
        WebApplication _server;

        public string ServerUrl { get; private set; }
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "evderel-tests", Guid.NewGuid().ToString("N"));

        public async Task InitializeAsync()
        {
            (_server, ServerUrl) = await MagentoServerApp.StartAsync();
        }

        public async Task DisposeAsync()
        {
            MagentoServerApp.PayNextPayment = false;
            MagentoServerApp.RefuseNext = null;
            MagentoServerApp.RefuseNextPayment = false;
            await _server.StopAsync();
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }

        /// <summary>
        /// Starts the app, types the commands one a line, and returns everything it printed once
        /// the input ends.
        /// </summary>
        public string Start(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "evderel.Droid.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment["EVDEREL_SERVER"] = ServerUrl;
            start.Environment["EVDEREL_DATA"] = DataFolder;

            using (var app = Process.Start(start))
            {
                var output = app.StandardOutput.ReadToEndAsync();
                var errors = app.StandardError.ReadToEndAsync();
                foreach (var command in commands)
                {
                    app.StandardInput.WriteLine(command);
                }
                app.StandardInput.Close();
                if (!app.WaitForExit(180000))
                {
                    app.Kill(true);
                }
                return output.Result + errors.Result;
            }
        }

        /// <summary>
        /// Starts the app as on a new device: no saved language, cache or profile.
        /// </summary>
        public string StartFresh(params string[] commands)
        {
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
            return Start(commands);
        }

        /// <summary>
        /// One call to the store's REST API, as another client of the store would make it, to set
        /// up or check the server's state.
        /// </summary>
        public async Task<string> Rest(HttpMethod method, string path, string body = null, string token = null)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(ServerUrl) })
            {
                var request = new HttpRequestMessage(method, path);
                if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                if (token != null) request.Headers.Add("Authorization", "Bearer " + token);
                var response = await client.SendAsync(request);
                var text = await response.Content.ReadAsStringAsync();
                Assert.True(response.IsSuccessStatusCode, path + ": " + text);
                return text.Trim('"');
            }
        }

        /// <summary>
        /// The screen printed after each command, in the order the commands were typed.
        /// </summary>
        public static List<string> Screens(string transcript) => transcript.Split("\n> ").Skip(1).ToList();

        /// <summary>
        /// The screen printed after the last command that starts with the given text.
        /// </summary>
        public static string After(string transcript, string command)
        {
            var at = transcript.LastIndexOf("> " + command, StringComparison.Ordinal);
            Assert.True(at >= 0, "no command '" + command + "' in:\n" + transcript);
            var next = transcript.IndexOf("\n> ", at + 2, StringComparison.Ordinal);
            return next < 0 ? transcript.Substring(at) : transcript.Substring(at, next - at);
        }
    }
}
