/*
 * Drives GenericRepository against a FixedAnswer handler placed in Global.httpClient, so each test
 * sets the status and body of every reply without a network. The tests check four behaviours. A
 * 401 raises ServiceAuthenticationException, and other failures raise HttpRequestExceptionEx
 * carrying the status. A 400 about short stock becomes the string "-1", and a 401 on a customer
 * post writes "-1" into the stored token. A token passed to one call must not reach a later call.
 * Global.httpClient is shared static state, so each test replaces it before building its
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using evderel.Constants;
using evderel.Exceptions;
using evderel.MagentoModels;
using evderel.Repository;
using Xunit;

namespace evderel.Tests
{
    // The repository's answers to refused and failed calls, which the services branch on.
    public class GenericRepositoryTests
    {
        /// <summary>
        /// Answers every request with the same status and body, and first hands the request to the
        /// optional callback so a test can read the headers that were sent.
        /// </summary>
        class FixedAnswer : HttpMessageHandler
        {
            readonly HttpStatusCode _code;
            readonly string _body;
            readonly Action<HttpRequestMessage> _seen;

            public FixedAnswer(HttpStatusCode code, string body, Action<HttpRequestMessage> seen = null)
            {
                _code = code;
                _body = body;
                _seen = seen;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                _seen?.Invoke(request);
                return Task.FromResult(new HttpResponseMessage(_code) { Content = new StringContent(_body), ReasonPhrase = _code.ToString() });
            }
        }

        /// <summary>
        /// Order matters here: the shared client is swapped before the repository is built, and the
        /// assertions only hold if the repository sends through Global.httpClient.
        /// </summary>
        static GenericRepository RepositoryAnswering(HttpStatusCode code, string body)
        {
            Global.httpClient = new HttpClient(new FixedAnswer(code, body));
            return new GenericRepository();
        }

        [Fact]
        public async Task RefusedTokenAndServerErrorRaiseTheirExceptions()
        {
            await Assert.ThrowsAsync<ServiceAuthenticationException>(() =>
                RepositoryAnswering(HttpStatusCode.Unauthorized, "{}").GetAsync<BoleanResult>("http://store.test/rest/V1/orders"));
            var error = await Assert.ThrowsAsync<HttpRequestExceptionEx>(() =>
                RepositoryAnswering(HttpStatusCode.NotFound, "{}").GetAsync<BoleanResult>("http://store.test/rest/V1/orders"));
            // The 404 is carried on HttpCode, so callers can branch on the status rather than on
            // the message text.
            Assert.Equal(HttpStatusCode.NotFound, error.HttpCode);
        }

        [Fact]
        public async Task StockShortageAnswersMinusOne()
        {
            var repository = RepositoryAnswering(HttpStatusCode.BadRequest,
                "{\"message\":\"Not all of your products are available in the requested quantity.\"}");

            Assert.Equal("-1", await repository.PostAsyncReturnString("http://store.test/rest/V1/carts/mine/payment-information", "x", "t"));
        }

        [Fact]
        public async Task RefusedCustomerCallMarksTheTokenForSignInAgain()
        {
            // The profile has to exist before the call, because a refused call returns null and
            // records the refusal by writing "-1" into UserToken.
            Global.UserProfile = new Models.UserProfile { UserToken = "old" };
            var repository = RepositoryAnswering(HttpStatusCode.Unauthorized, "{}");

            Assert.Null(await repository.PostAsyncReturnString("http://store.test/rest/V1/carts/mine/items", "x", "old"));
            Assert.Equal("-1", Global.UserProfile.UserToken);
        }

        [Fact]
        public async Task ACallWithoutATokenCarriesNoEarlierCallersToken()
        {
            var sent = new List<string>();
            // Records the bearer parameter of each request in order; a request with no
            // Authorization header adds null.
            Global.httpClient = new HttpClient(new FixedAnswer(HttpStatusCode.OK, "{}", r => sent.Add(r.Headers.Authorization?.Parameter)));
            var repository = new GenericRepository();

            await repository.GetAsync<BoleanResult>("http://store.test/rest/V1/carts/mine", "customer");
            await repository.GetAsync<BoleanResult>("http://store.test/rest/V1/guest-carts/1", "");

            // The first call sends "customer". The second, with an empty token, sends no header at
            // all, so the list ends in null rather than a second "customer".
            Assert.Equal(new List<string> { "customer", null }, sent);
        }
    }
}
