/*
 * The element type of the array IChallengeService.GetChallenges returns, filled by JSON
 * deserialization.
 */
namespace Solnenia_MobileApiModels.ResponseModels
{
    public class ChallengeReply
    {
        public int ChallengeID { get; set; }
        public int CustomerID { get; set; }
        public int ChallengeLevel { get; set; }
        public int ChallengeStatus { get; set; }
        public bool IsPartner { get; set; }
    }
}
