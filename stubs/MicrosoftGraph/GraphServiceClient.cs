// Stand-in for the Microsoft.Graph v4 SDK: GraphServiceClient and the request builders that eForms calls
// (users and groups by id or $filter, a group's transitive members, sendMail), sent to the Graph REST API
// with a bearer token from the Azure.Identity credential.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly TokenCredential tokenCredential;
        private readonly string[] scopes;

        public GraphServiceClient(TokenCredential tokenCredential, IEnumerable<string> scopes = null)
        {
            this.tokenCredential = tokenCredential;
            this.scopes = scopes != null && scopes.Any() ? scopes.ToArray() : new[] { "https://graph.microsoft.com/.default" };
        }

        private const string BaseUrl = "https://graph.microsoft.com/v1.0";

        public UsersRequestBuilder Users => new UsersRequestBuilder(this, "users");

        public GroupsRequestBuilder Groups => new GroupsRequestBuilder(this, "groups");

        internal async Task<JsonDocument> SendAsync(HttpMethod method, string path, object body)
        {
            AccessToken token = await tokenCredential.GetTokenAsync(new TokenRequestContext(scopes), CancellationToken.None).ConfigureAwait(false);
            using var request = new HttpRequestMessage(method, BaseUrl + "/" + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);
            if (body != null)
            {
                request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            }
            using HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                // A failed call surfaces as an HttpRequestException carrying the status code and
                // the response body, whereas the Graph v4 SDK throws ServiceException.
                throw new HttpRequestException("Graph " + method + " " + path + " failed with " + (int)response.StatusCode + ": " + content, null, response.StatusCode);
            }
            return string.IsNullOrWhiteSpace(content) ? null : JsonDocument.Parse(content);
        }

        /// <summary>
        /// Reads one directory object, as the type that its @odata.type names when there is one.
        /// </summary>
        internal static T ReadEntity<T>(JsonElement element) where T : DirectoryObject
        {
            Type type = typeof(T);
            if (element.TryGetProperty("@odata.type", out JsonElement odataType))
            {
                // Only user and group are mapped; any other @odata.type is read as T. The SDK's
                // serializer instead resolves every derived type it knows.
                switch (odataType.GetString())
                {
                    case "#microsoft.graph.user": type = typeof(User); break;
                    case "#microsoft.graph.group": type = typeof(Group); break;
                }
            }
            return typeof(T).IsAssignableFrom(type) ? (T)element.Deserialize(type) : element.Deserialize<T>();
        }
    }

    public class CollectionRequestBuilder<T> where T : DirectoryObject
    {
        protected readonly GraphServiceClient client;
        protected readonly string path;

        internal CollectionRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public CollectionRequest<T> Request() => new CollectionRequest<T>(client, path);
    }

    public class CollectionRequest<T> where T : DirectoryObject
    {
        private readonly GraphServiceClient client;
        private readonly string path;
        private string filter;

        internal CollectionRequest(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public CollectionRequest<T> Filter(string value)
        {
            filter = value;
            return this;
        }

        /// <summary>
        /// The first page of the collection.
        /// </summary>
        public async Task<CollectionPage<T>> GetAsync()
        {
            string query = string.IsNullOrEmpty(filter) ? string.Empty : "?$filter=" + Uri.EscapeDataString(filter);
            using JsonDocument document = await client.SendAsync(HttpMethod.Get, path + query, null).ConfigureAwait(false);
            var page = new CollectionPage<T>();
            // Any @odata.nextLink in the response is ignored, so later pages are never fetched,
            // while a Graph v4 SDK collection page offers them through NextPageRequest.
            if (document != null && document.RootElement.TryGetProperty("value", out JsonElement values))
            {
                foreach (JsonElement element in values.EnumerateArray())
                {
                    page.Add(GraphServiceClient.ReadEntity<T>(element));
                }
            }
            return page;
        }
    }

    public class UsersRequestBuilder : CollectionRequestBuilder<User>
    {
        internal UsersRequestBuilder(GraphServiceClient client, string path) : base(client, path)
        {
        }

        public UserRequestBuilder this[string id] => new UserRequestBuilder(client, path + "/" + Uri.EscapeDataString(id));
    }

    public class GroupsRequestBuilder : CollectionRequestBuilder<Group>
    {
        internal GroupsRequestBuilder(GraphServiceClient client, string path) : base(client, path)
        {
        }

        public GroupRequestBuilder this[string id] => new GroupRequestBuilder(client, path + "/" + Uri.EscapeDataString(id));
    }

    public class GroupRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal GroupRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public CollectionRequestBuilder<DirectoryObject> TransitiveMembers => new CollectionRequestBuilder<DirectoryObject>(client, path + "/transitiveMembers");
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal UserRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public UserRequest Request() => new UserRequest(client, path);

        public UserSendMailRequestBuilder SendMail(Message message, bool? saveToSentItems = null) => new UserSendMailRequestBuilder(client, path + "/sendMail", message, saveToSentItems);
    }

    public class UserRequest
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal UserRequest(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public async Task<User> GetAsync()
        {
            using JsonDocument document = await client.SendAsync(HttpMethod.Get, path, null).ConfigureAwait(false);
            return document == null ? null : GraphServiceClient.ReadEntity<User>(document.RootElement);
        }
    }

    public class UserSendMailRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;
        private readonly Message message;
        private readonly bool? saveToSentItems;

        internal UserSendMailRequestBuilder(GraphServiceClient client, string path, Message message, bool? saveToSentItems)
        {
            this.client = client;
            this.path = path;
            this.message = message;
            this.saveToSentItems = saveToSentItems;
        }

        public UserSendMailRequest Request() => new UserSendMailRequest(this);

        internal async Task PostAsync()
        {
            using JsonDocument document = await client.SendAsync(HttpMethod.Post, path, new { message, saveToSentItems }).ConfigureAwait(false);
        }
    }

    public class UserSendMailRequest
    {
        private readonly UserSendMailRequestBuilder builder;

        internal UserSendMailRequest(UserSendMailRequestBuilder builder)
        {
            this.builder = builder;
        }

        public Task PostAsync() => builder.PostAsync();
    }
}
