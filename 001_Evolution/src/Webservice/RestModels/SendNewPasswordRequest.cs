/*
 * A request model holding the email address a new password is sent to, set once by the
 * constructor.
 */
namespace Evolution.Webservice.RestModels
{
    class SendNewPasswordRequest
    {
        public string Email { get; private set; }

        public SendNewPasswordRequest(string email)
        {
            this.Email = email;
        }
    }
}
