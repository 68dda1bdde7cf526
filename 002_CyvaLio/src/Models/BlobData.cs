/*
 * Defines the SQLite row for table BlobData, keyed by an auto-incremented Id, holding keyed data
 * with a customer name, creation and expiry times and a refresh token.
 */
using System;
using SQLite;

namespace CyvaLio.Models
{
    [Table("BlobData")]
    public class BlobData
    {
        [PrimaryKey, NotNull, AutoIncrement]
        public int Id { get; set; }

        public string Key { get; set; }
        public string Data { get; set; }
        public string CustomerName { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public string RefreshToken { get; set; }
    }
}
