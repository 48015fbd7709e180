/*
 * Request body holding only an id; Newtonsoft still serializes Id despite its private setter.
 */
namespace Evolution.Webservice.RestModels {
	internal class FacebookLoginRequest {
		public string Id { get; private set; }

		public FacebookLoginRequest(string id) {
			Id = id;
		}
	}
}
