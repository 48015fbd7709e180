/*
 * Request body that ChangePassword fills from the manager's UserId and the old and new passwords.
 */
namespace Evolution.Webservice.RestModels {
	internal class ChangePasswordRequest {
		public int UserId;
		public string OldPassword;
		public string NewPassword;

		public ChangePasswordRequest(int userId, string oldPassword, string newPassword) {
			UserId = userId;
			OldPassword = oldPassword;
			NewPassword = newPassword;
		}
	}
}
