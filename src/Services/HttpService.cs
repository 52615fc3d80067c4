/*
 * Holds one HTTP client and the circuit's sign-in token, which AuthenticationService sets after
 * login. Every verb helper goes through the same private sender, so each request carries the token
 * current when it is sent.
 */
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace FiscalDrive.Services
{
    // Calls the API: the path joined to the base URL, the body as JSON, the sign-in token as bearer.
    public class HttpService
    {
        private readonly HttpClient _client;

        public string Token { get; set; }

        public HttpService(IHttpClientFactory factory)
        {
            _client = factory.CreateClient();
        }

        public Task<HttpResponseMessage> Get(string path, string url) => Send(HttpMethod.Get, path, url);

        public Task<HttpResponseMessage> Post(string path, object body, string url) => Send(HttpMethod.Post, path, url, body);

        public Task<HttpResponseMessage> Delete(string path, string url) => Send(HttpMethod.Delete, path, url);

        public Task<HttpResponseMessage> PostWithoutBody(string path, string url) => Send(HttpMethod.Post, path, url);

        public Task<HttpResponseMessage> PutWithoutBody(string path, string url) => Send(HttpMethod.Put, path, url);

        private Task<HttpResponseMessage> Send(HttpMethod method, string path, string url, object body = null)
        {
            // Trailing slashes of the base and leading slashes of the path are dropped, so the two
            // always meet at a single slash.
            var request = new HttpRequestMessage(method, url.TrimEnd('/') + "/" + path.TrimStart('/'));
            if (!string.IsNullOrEmpty(Token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            }
            // A null body sends no content at all, which the WithoutBody helpers rely on.
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return _client.SendAsync(request);
        }
    }
}
