/*
 * Describes one rank and compares ranks by RankID alone, matching GetHashCode, so two instances
 * with the same ID are equal and hash alike.
 */
using System;

namespace CyvaLio.Models
{
    public class Rank
    {
        public int RankID { get; set; }
        public string RankDescription { get; set; }
        public DateTime? LastModifiedDate { get; set; }

        public static Rank Default { get { return new Rank() { RankID = 1, RankDescription = "Unknown rank" }; } }

        /// <summary>
        /// A non-Rank argument falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rank = obj as Rank;
            if (rank != null)
            {
                return (rank.RankID == this.RankID);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return RankID;
        }
    }
}
