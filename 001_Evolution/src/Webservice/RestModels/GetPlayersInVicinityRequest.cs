/*
 * Request body for players near a zipcode within Radius, with a MaxPlayers count and the user id.
 * The constructor sets every value, and the private-setter properties are still serialized.
 */
namespace Evolution.Webservice.RestModels {
	public class GetPlayersInVicinityRequest {
		public string Zipcode { get; private set; }

		public float Radius { get; private set; }

		public int UserId { get; private set; }

		public int MaxPlayers { get; private set; }

		public GetPlayersInVicinityRequest(string zipcode, float radius, int userId, int maxPlayers) {
			Zipcode = zipcode;
			Radius = radius;
			UserId = userId;
			MaxPlayers = maxPlayers;
		}
	}
}
