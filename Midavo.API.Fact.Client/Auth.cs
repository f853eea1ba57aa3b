namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Session handling of one Client.
    /// </summary>
    public class Auth
    {

        protected Client _service;

        public Auth(Client service)
        {
            _service = service;
        }

        /// <summary>
        /// Drops the kept token, so later calls go without a session; the server is not called.
        /// </summary>
        public void SetExpired()
        {
            _service.Token = null;
        }

    }
}
