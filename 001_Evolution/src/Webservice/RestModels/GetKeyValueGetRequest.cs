/*
 * Request body with a group, a key, a value and an Override flag.
 */
namespace Evolution.Webservice.RestModels
{
    internal class GetKeyValueGetRequest
    {
        public string Group;
        public string Key;
        public string Value;
		public bool Override;
    }
}
