/*
 * Request body that UserAuthorization.GetUserData builds from the manager's UserId.
 */
namespace Evolution.Webservice.RestModels {
	internal class GetUserDataRequest {
		public int UserId { get; private set; }

		public GetUserDataRequest(int userId) {
			UserId = userId;
		}
	}
}
