/*
 * Picks the badge image for a challenge from its level and from whether its status is set.
 */
namespace CyvaLio.Models.Challenge
{
    public class Challenge
    {
        public int ChallengeID { get; set; }
        public int CustomerID { get; set; }
        public ChallengeLevel ChallengeLevel { get; set; }
        public ChallengeStatusType ChallengeStatus { get; set; }
        public bool IsPartner { get; set; }
        public string Image
        {
            get
            {
                // A status equal to the enum's default value counts as locked, and any other
                // status shows the unlocked image; TopLevelChallenge reuses the year images, and
                // an unlisted level falls back to the locked 30-day image.
                switch (ChallengeLevel)
                {
                    case ChallengeLevel.ThirtyDaysChallenge:
                        return ChallengeStatus != default(ChallengeStatusType) ? "challenge_30_unlocked.png" : "challenge_30_locked.png";
                    case ChallengeLevel.NinetyDaysChallenge:
                        return ChallengeStatus != default(ChallengeStatusType) ? "challenge_90_unlocked.png" : "challenge_90_locked.png";
                    case ChallengeLevel.YearChallenge:
                        return ChallengeStatus != default(ChallengeStatusType) ? "challenge_year_unlocked.png" : "challenge_year_locked.png";
                    case ChallengeLevel.TopLevelChallenge:
                        return ChallengeStatus != default(ChallengeStatusType) ? "challenge_year_unlocked.png" : "challenge_year_locked.png";
                }
                return "challenge_30_locked.png";
            }
        }
    }
}
