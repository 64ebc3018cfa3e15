// Stand-in for the Microsoft.Graph v4 SDK: the entity types that eForms reads and sends.
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    public class DirectoryObject
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }

    public class User : DirectoryObject
    {
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        [JsonPropertyName("mail")]
        public string Mail { get; set; }

        [JsonPropertyName("userPrincipalName")]
        public string UserPrincipalName { get; set; }
    }

    public class Group : DirectoryObject
    {
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BodyType
    {
        /// <summary>
        /// The SDK's BodyType also has Text; this stub has only Html.
        /// </summary>
        [JsonStringEnumMemberName("html")]
        Html
    }

    public class ItemBody
    {
        [JsonPropertyName("contentType")]
        public BodyType? ContentType { get; set; }

        [JsonPropertyName("content")]
        public string Content { get; set; }
    }

    public class EmailAddress
    {
        [JsonPropertyName("address")]
        public string Address { get; set; }
    }

    public class Recipient
    {
        [JsonPropertyName("emailAddress")]
        public EmailAddress EmailAddress { get; set; }
    }

    /// <summary>
    /// The SDK's Message also has CcRecipients, Attachments and more; this stub keeps just three
    /// properties.
    /// </summary>
    public class Message
    {
        [JsonPropertyName("subject")]
        public string Subject { get; set; }

        [JsonPropertyName("body")]
        public ItemBody Body { get; set; }

        [JsonPropertyName("toRecipients")]
        public IEnumerable<Recipient> ToRecipients { get; set; }
    }

    /// <summary>
    /// One page of a collection that Graph returns.
    /// </summary>
    public class CollectionPage<T> : List<T>
    {
    }
}
