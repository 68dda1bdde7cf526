/*
 * Pairs current and parent challenges, both starting as empty instances, never null.
 */
namespace CyvaLio.Models.Challenge
{
    public class DashboardChallengeModel
    {
        public Challenge CurrentChallenge { get; set; } = new Challenge();
        public Challenge CurrentParentChallenge { get; set; } = new Challenge();
    }
}
