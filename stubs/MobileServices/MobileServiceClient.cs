// Stand-in for Microsoft.WindowsAzure.MobileServices: calls {url}api/{name}?{parameters} over
// HTTP with the body as JSON and the session token of CurrentUser in X-ZUMO-AUTH, and reads the
// JSON reply; a status other than success throws MobileServiceInvalidOperationException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceUser
    {
        public MobileServiceUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }

        public string MobileServiceAuthenticationToken { get; set; }
    }

    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
            : base(message)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }

        public HttpResponseMessage Response { get; }
    }

    public interface IMobileServiceClient
    {
        MobileServiceUser CurrentUser { get; set; }

        Task<JToken> InvokeApiAsync(string apiName, HttpMethod method, IDictionary<string, string> parameters = null);

        Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters);

        Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters);
    }

    public class MobileServiceClient : IMobileServiceClient
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly Uri mobileAppUri;

        public MobileServiceClient(string mobileAppUri)
        {
            this.mobileAppUri = new Uri(mobileAppUri);
        }

        public MobileServiceUser CurrentUser { get; set; }

        public async Task<JToken> InvokeApiAsync(string apiName, HttpMethod method, IDictionary<string, string> parameters = null)
        {
            var reply = await SendAsync(apiName, null, method, parameters);
            return string.IsNullOrEmpty(reply) ? null : JToken.Parse(reply);
        }

        public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
        {
            return JsonConvert.DeserializeObject<T>(await SendAsync(apiName, null, method, parameters));
        }

        public async Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters)
        {
            return JsonConvert.DeserializeObject<U>(await SendAsync(apiName, JsonConvert.SerializeObject(body), method, parameters));
        }

        private async Task<string> SendAsync(string apiName, string jsonBody, HttpMethod method, IDictionary<string, string> parameters)
        {
            var query = parameters == null ? "" : "?" + string.Join("&", parameters.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value ?? "")));
            var request = new HttpRequestMessage(method, new Uri(mobileAppUri, "api/" + apiName + query));
            if (jsonBody != null)
            {
                request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
            }
            // Only the session token header is sent here, whereas the Azure Mobile Apps client
            // also adds headers such as ZUMO-API-VERSION to each call.
            if (CurrentUser?.MobileServiceAuthenticationToken != null)
            {
                request.Headers.Add("X-ZUMO-AUTH", CurrentUser.MobileServiceAuthenticationToken);
            }
            var response = await httpClient.SendAsync(request);
            var reply = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new MobileServiceInvalidOperationException(reply, request, response);
            }
            return reply;
        }
    }
}
