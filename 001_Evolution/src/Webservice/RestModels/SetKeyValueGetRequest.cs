/*
 * Paired request and response models for a grouped key-value entry; only the request carries the
 * Override flag.
 */
namespace Evolution.Webservice.RestModels
{
    class SetKeyValueGetRequest
    {
        public string Group;
        public string Key;
        public string Value;
        public bool Override;
    }

    class SetKeyValueGetResponse
    {
        public string Group;
        public string Key;
        public string Value;
    }
}
