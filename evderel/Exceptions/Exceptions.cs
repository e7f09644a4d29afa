using System;
using System.Net;
using System.Net.Http;

namespace evderel.Exceptions
{
    /// <summary>
    /// A refused token (401 or 403).
    /// </summary>
    public class ServiceAuthenticationException : Exception
    {
        public ServiceAuthenticationException(string content) : base(content)
        {
        }
    }

    /// <summary>
    /// Any other unsuccessful answer, with its status code and body.
    /// </summary>
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public HttpStatusCode HttpCode { get; }

        public HttpRequestExceptionEx(HttpStatusCode code, string message) : base(message)
        {
            HttpCode = code;
        }
    }
}
