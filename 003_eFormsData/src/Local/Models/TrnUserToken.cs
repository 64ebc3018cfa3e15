/*
 * Stores one JWT string per row against a user id, with its creation date.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnUserToken
    {
        public int UserTokenId { get; set; }
        public string JwtToken { get; set; }
        public int UserId { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
