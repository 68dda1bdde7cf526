/*
 * Both enums give every member an explicit number, so reordering members leaves their values
 * unchanged; challenge levels use day counts, and status codes run from 20002 to 20005.
 */
namespace CyvaLio.Models.Challenge
{
    public enum ChallengeLevel
    {
        Default = 0,
        ThirtyDaysChallenge = 30,
        NinetyDaysChallenge = 90,
        YearChallenge = 365,
        TopLevelChallenge = 999
    }

    public enum ChallengeStatusType
    {
        Default = 0,
        Started = 20002,
        PendingReview = 20003,
        Accepted = 20004,
        OnHold = 20005
    }
}
