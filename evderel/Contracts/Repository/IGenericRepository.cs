/*
 * Declares generic HTTP calls that return either a deserialized object or the raw response string.
 * Every method takes an optional token that defaults to the empty string.
 */
using System.Threading.Tasks;

namespace evderel.Contracts.Repository
{
    /// <summary>
    /// JSON over HTTP. An empty token sends no Authorization header of its own.
    /// </summary>
    public interface IGenericRepository
    {
        Task<T> GetAsync<T>(string uri, string authToken = "");
        Task<string> GetAsyncReturnString(string uri, string authToken = "");
        Task<string> GetAsyncReturnStringForSku(string uri, string authToken = "");
        /// <summary>
        /// T is the type of the body that is sent and TR is the type the answer is read as. The
        /// single-argument PostAsync&lt;T&gt; reads the answer as the same type it sent.
        /// </summary>
        Task<TR> PostAsync<T, TR>(string uri, T data, string authToken = "");
        Task<T> PostAsync<T>(string uri, T data, string authToken = "");
        Task<string> PostAsyncReturnString<T>(string uri, T data, string authToken = "");
        Task<string> PostAsyncAsFormDataReturnString<T>(string uri, T data, string authToken = "");
        Task<TR> PutAsync<T, TR>(string uri, T data, string authToken = "");
        Task<string> PutAsyncReturnString<T>(string uri, T data, string authToken = "");
        Task<string> DeleteAsync(string uri, string authToken = "");
        Task<string> DeleteAsyncReturnString(string uri, string authToken = "");
    }
}
