namespace Evolution.Web
{
    /// <summary>
    /// Format of the webservice response delivered by Launcher.
    /// </summary>
    public class WSResponse
    {
        /// <summary>
        /// The status code for the request to the webservice
        /// </summary>
        public StatusCode code;

        /// <summary>
        /// The date of the request
        /// </summary>
        public int servertime;

        /// <summary>
        /// A field for the reason of the failed request.
        /// </summary>
        public string status;

        /// <summary>
        /// The returned data of the request.
        /// 
        /// <remarks>This member is only used to transport meta data informations</remarks>
        /// </summary>
        public object data;

        /// <summary>
        /// Leaves out data.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Code: {0}, Status: {1}, ServerTime: {2}", code, status, servertime);
        }
    }
}
