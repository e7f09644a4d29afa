using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using evderel.Constants;
using evderel.Contracts.Repository;
using evderel.Contracts.Services.Data;
using evderel.Exceptions;
using evderel.Models;
using evderel.MagentoModels;
using Newtonsoft.Json;
using Polly;
using Xamarin.Forms;

namespace evderel.Repository
{
    public class GenericRepository : IGenericRepository
    {
        private readonly IAuthenticationService _authenticationService;

        public async Task<T> GetAsync<T>(string uri, string authToken = "")
        {
            try
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();

                var jsonResult = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Get, uri, authToken)));

                if (response.IsSuccessStatusCode) //200
                {
                    stopWatch.Stop();
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                  

                    return JsonConvert.DeserializeObject<T>(jsonResult);
                }


                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                    throw new ServiceAuthenticationException(jsonResult);

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
            }
            catch (Exception)
            {
                throw;
            }

        }
        public async Task<TR> PostAsync<T, TR>(string uri, T data, string authToken = "")
        {
            try
            {
                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var serializer = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var serializedItem = JsonConvert.SerializeObject(data, Formatting.None, serializer);

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, serializer));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;


                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Post, uri, authToken, content)));


                if (uri.IndexOf("rest/V1/integration/customer/token") != -1)
                {
                    if (response.IsSuccessStatusCode) //200
                    {

                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return JsonConvert.DeserializeObject<TR>(jsonResult);
                    }
                    //token null almak için 
                    else
                    {
                        var sonuc = new MagentoModels.UserTokenResult { Token = "" };

                        try
                        {
                            return (TR)(object)sonuc;
                        }
                        catch (InvalidCastException)
                        {

                        }

                    }
                }

                if (response.IsSuccessStatusCode) //200
                {

                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return JsonConvert.DeserializeObject<TR>(jsonResult);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                    throw new ServiceAuthenticationException(jsonResult);

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<T> PostAsync<T>(string uri, T data, string authToken = "")
        {
            try
            {
                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(data));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;



                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Post, uri, authToken, content)));

                if (response.IsSuccessStatusCode) //200
                {

                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return JsonConvert.DeserializeObject<T>(jsonResult);
                }

                if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.Forbidden ||
                    response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.GatewayTimeout
                ) //400, 403 , 401, 504
                {
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    Console.WriteLine(JsonConvert.DeserializeObject(jsonResult)?.ToString());

                    throw new ServiceAuthenticationException(jsonResult);
                }

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<TR> PutAsync<T, TR>(string uri, T data, string authToken = "")
        {
            try
            {
                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var serializer = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var serializedItem = JsonConvert.SerializeObject(data, Formatting.None, serializer);

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, serializer));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;


                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Put, uri, authToken, content)));


                if (uri.IndexOf("V1/customers/me/password", StringComparison.Ordinal) != -1 || uri.IndexOf("V1/customers/password", StringComparison.Ordinal) != -1)
                {
                    if (response.IsSuccessStatusCode) //200
                    {
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);


                        var sonuc = new BoleanResult { Result = false };

                        if (jsonResult.ToString() == "true")
                        {
                            sonuc = new BoleanResult { Result = true };

                            try
                            {
                                return (TR)(object)sonuc;
                            }
                            catch (InvalidCastException)
                            {

                            }
                        }

                        return (TR)(object)sonuc;
                    }
                    else
                    {
                        var sonuc = new BoleanResult { Result = false };
                        try
                        {
                            return (TR)(object)sonuc;
                        }
                        catch (InvalidCastException)
                        {

                        }
                    }
                }


                if (response.IsSuccessStatusCode) //200
                {

                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return JsonConvert.DeserializeObject<TR>(jsonResult);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                    throw new ServiceAuthenticationException(jsonResult);

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
            }
            catch (ServiceAuthenticationException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<T> PutAsync<T>(string uri, T data, string authToken = "")
        {
            try
            {
                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var serializer = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var serializedItem = JsonConvert.SerializeObject(data, Formatting.None, serializer);

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, serializer));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;


                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Put, uri, authToken, content)));



                if (response.IsSuccessStatusCode) //200
                {

                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return JsonConvert.DeserializeObject<T>(jsonResult);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                    throw new ServiceAuthenticationException(jsonResult);

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);
            }
            catch (Exception)
            {
                throw;
            }
        }


        public  async Task<string> DeleteAsync(string uri, string authToken = "")
        {
            try
            {
                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var jsonResult = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Delete, uri, authToken)));

                if (response.IsSuccessStatusCode) //200
                {

                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return jsonResult;
                }


                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                    throw new ServiceAuthenticationException(jsonResult);

                throw new HttpRequestExceptionEx(response.StatusCode, jsonResult);

            }
            catch (Exception)
            {
                throw;
            }
        }


        private HttpClient CreateHttpClient()
        {
            if (Global.httpClient == null)
            {
                Global.httpClient = new HttpClient();
                if (Device.RuntimePlatform != Device.Android)
                    Global.httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            }

            return Global.httpClient;
        }

        // The token goes on each request, not on the shared client, so a call carries only its
        // own caller's token, and none when it is empty.
        private HttpRequestMessage CreateRequest(HttpMethod method, string uri, string authToken, HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, uri) { Content = content };

            if (!string.IsNullOrEmpty(authToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

            return request;
        }


        #region FormData


        private string SerializeToFormDataAsString(object obj)
        {
            var jsonString = "";
            PropertyInfo[] properties = obj.GetType().GetProperties();

            List<PropertyInfo> propertyList = new List<PropertyInfo>(properties);

            foreach (PropertyInfo property in propertyList)
            {
                var value = property.GetValue(obj, null)?.ToString();
                value = value?.ToString() == "True" ? "1" : value;
                value = value?.ToString() == "False" ? "0" : value;
                var param = property.Name;
                jsonString += param + ":" + value + Environment.NewLine;
            }

            return jsonString;
        }


        private string SerializeToUrlEncodedFormData(object obj)
        {
            var properties = new List<PropertyInfo>(obj.GetType().GetProperties());

            var col = HttpUtility.ParseQueryString(string.Empty);
            foreach (var property in properties)
            {
                var value = property.GetValue(obj, null)?.ToString();
                var param = property.Name;
                col.Add(param, value);
            }

            return col.ToString();
        }

        #endregion


        public async Task<string> PostAsyncAsFormDataReturnString<T>(string uri, T data, string authToken = "")
        {
            try
            {
                var httpClient = new HttpClient();

                var content_OC = new StringContent(SerializeToUrlEncodedFormData(data));
                content_OC.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

                var content_POST = SerializeToFormDataAsString(data);


                string sonuc = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.PostAsync(uri, content_OC));

                if (response.IsSuccessStatusCode) //200
                {
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden) //403
                {
                    return null;
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<string> PostAsyncReturnString<T>(string uri, T data, string authToken = "")
        {
            try
            {
#if DEBUG 
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
               
#endif

                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var serializer = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var serializedItem = JsonConvert.SerializeObject(data, Formatting.None, serializer);

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, serializer));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;


                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Post, uri, authToken, content)));


                if (response.IsSuccessStatusCode) //200
                {
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return jsonResult;
                }

                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    try
                    {
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        if (!string.IsNullOrEmpty(jsonResult))
                        {
                            if (jsonResult?.IndexOf("Not all of your products are available in the requested quantity.") != -1)
                            {
                                return "-1";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        return null;
                    }


                }

                if (response.ReasonPhrase == "Unauthorized")
                {
                    if (Global.UserProfile != null)
                    {
                        Global.UserProfile.UserToken = "-1";
                    }
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadRequest) //403 , 401, 400
                {
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return null;
                }
                else
                {
                    return null;

                }
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine(ex.InnerException?.Message);

                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public async Task<string> GetAsyncReturnString(string uri, string authToken = "")
        {
            try
            {
#if DEBUG 
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
               
#endif

                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();

                var sonuc = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Get, uri, authToken)));

                if (response.IsSuccessStatusCode) //200
                {
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized) //403 , 401
                {
                    return null;
                }

                 return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<string> GetAsyncReturnStringForSku(string uri, string authToken = "")
        {
            try
            {
#if DEBUG 
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
               
#endif

                var httpClient = CreateHttpClient();

                var jsonResult = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Get, uri, authToken)));

                if (response.IsSuccessStatusCode) //200
                {
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }

                if (response.StatusCode == HttpStatusCode.Forbidden) //403
                {
                    return null;
                }

                 return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<string> DeleteAsyncReturnString(string uri, string authToken = "")
        {
            try
            {
#if DEBUG 
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
               
#endif

                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var jsonResult = string.Empty;

                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Delete, uri, authToken)));

                if (response.IsSuccessStatusCode) //200
                {
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return jsonResult;
                }

                if (response.StatusCode == HttpStatusCode.Forbidden) //403
                {
                    return null;
                }

                  return null;

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<string> PutAsyncReturnString<T>(string uri, T data, string authToken = "")
        {
            try
            {
#if DEBUG 
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
               
#endif

                uri = HttpUtility.UrlDecode(uri, Encoding.UTF8);

                var httpClient = CreateHttpClient();
                var serializer = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                var serializedItem = JsonConvert.SerializeObject(data, Formatting.None, serializer);

                var content = new StringContent(JsonConvert.SerializeObject(data, Formatting.None, serializer));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var jsonResult = string.Empty;


                var response = await Policy.Handle<WebException>(ex => true)
                    .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(async () => await httpClient.SendAsync(CreateRequest(HttpMethod.Put, uri, authToken, content)));

                if (response.IsSuccessStatusCode) //200
                {
                    jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return jsonResult;
                }

                if (response.StatusCode == HttpStatusCode.Forbidden) //403
                {
                    return null;
                }

                  return null;
            }
            catch (Exception ex)
            {
                 return null;
            }
        }
    }
}
