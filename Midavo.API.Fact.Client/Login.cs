using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Opens the session; a failure comes back in the Result and is not thrown.
    /// </summary>
    public class Login
    {

        protected Client _service;

        public Login(Client service)
        {
            _service = service;
        }

        /// <summary>
        /// The token the server hands back is kept by the Client and sent with every later call;
        /// a failed login keeps no token.
        /// </summary>
        public async Task<Result<bool>> Do(string User, string Password)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST("/api/Login", new { User, Password }))
                {
                    Result<string> Res = await _service._processResponse<string>(Response);
                    _service.Token = Res.Return;
                    return new Result<bool>(Res.Status == StatusEnum.Ok, Res.Errors);
                }
            }
            catch (Exception e)
            {
                return _service._processException<bool>(e);
            }
        }

    }
}
