/*
 * Challenge request carrying user ids as strings, and a reply describing the challenge with
 * integer ids.
 */
namespace Evolution.Webservice.RestModels {
	public class ChallengeUserRequest {
        // userIds
		public string ChallengerId;
		public string OpponentId;
		public string Filter;
	}

	internal class ChallengeUserResponse {
		public int Id;
		public string Status;
		public string LastResponseTime;
		public int ChallengerId;
		public int OpponentId;
		public int NextPlayersTurn;
	}
}
