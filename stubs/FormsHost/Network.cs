// Stands in for the device and the Xamarin.Forms Android platform: the phone's network. Every HTTP request the app
// makes goes to the one server named at start (loopback), whatever scheme and host the code names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace FormsHost
{
    /// <summary>Sends each request to the server, keeping its path and query (redirects too, when it follows
    /// them), and reads the whole answer before it hands it back, so that a request counts as in flight until its
    /// body is in.</summary>
    public sealed class ServerHandler : DelegatingHandler
    {
        readonly Uri server;
        readonly bool followRedirects;

        public ServerHandler(string serverUrl, bool followRedirects = true, CookieContainer cookies = null)
            : base(new SocketsHttpHandler { AllowAutoRedirect = false, UseProxy = false,
                UseCookies = cookies != null, CookieContainer = cookies ?? new CookieContainer() })
        {
            server = new Uri(serverUrl);
            this.followRedirects = followRedirects;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref Network.inFlight);
            try
            {
                for (var hop = 0; ; hop++)
                {
                    var address = request.RequestUri;
                    request.RequestUri = Network.ToServer(server, address);
                    var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                    var status = (int)response.StatusCode;
                    if (!followRedirects || hop == 10 || status < 300 || status > 308 || response.Headers.Location == null) return response;
                    var next = new HttpRequestMessage(status == 307 || status == 308 ? request.Method : HttpMethod.Get,
                        new Uri(address.IsAbsoluteUri ? address : request.RequestUri, response.Headers.Location));
                    if (status == 307 || status == 308) next.Content = request.Content;
                    foreach (var header in request.Headers) next.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    request = next;
                }
            }
            finally { Interlocked.Decrement(ref Network.inFlight); }
        }
    }

    static class Network
    {
        internal static int inFlight;
        static IDisposable listening;
        static Uri server;

        /// <summary>HTTP requests on their way, through the handler or any other client in this process.</summary>
        public static int InFlight => Volatile.Read(ref inFlight);

        public static Uri ToServer(Uri server, Uri address)
        {
            var pathAndQuery = address == null ? "/" : address.IsAbsoluteUri ? address.PathAndQuery : address.OriginalString;
            return new Uri(server, pathAndQuery);
        }

        /// <summary>Points the clients that the app makes itself (new HttpClient(), WebRequest.Create) at the server:
        /// each request to a host that is not on this machine is sent to the server instead (seen through the
        /// diagnostics of the .NET HTTP handler, before it connects).</summary>
        public static void UseServer(string serverUrl)
        {
            Volatile.Write(ref server, new Uri(serverUrl));
            if (listening == null)
                listening = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name == "HttpHandlerDiagnosticListener")
                        listener.Subscribe(new Observer<KeyValuePair<string, object>>(Observe),
                            name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }));
        }

        static void Observe(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Response")
            {
                Interlocked.Decrement(ref inFlight);
                return;
            }
            Interlocked.Increment(ref inFlight);
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
            if (request?.RequestUri != null && request.RequestUri.IsAbsoluteUri && !request.RequestUri.IsLoopback)
                request.RequestUri = ToServer(Volatile.Read(ref server), request.RequestUri);
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
