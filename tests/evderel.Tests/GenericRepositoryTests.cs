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
        class FixedAnswer : HttpMessageHandler
        {
            readonly HttpStatusCode _code;
            readonly string _body;

            public FixedAnswer(HttpStatusCode code, string body)
            {
                _code = code;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(new HttpResponseMessage(_code) { Content = new StringContent(_body), ReasonPhrase = _code.ToString() });
            }
        }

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
            Global.UserProfile = new Models.UserProfile { UserToken = "old" };
            var repository = RepositoryAnswering(HttpStatusCode.Unauthorized, "{}");

            Assert.Null(await repository.PostAsyncReturnString("http://store.test/rest/V1/carts/mine/items", "x", "old"));
            Assert.Equal("-1", Global.UserProfile.UserToken);
        }
    }
}
