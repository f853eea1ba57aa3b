namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Outcome of a call; OK, Success and Sucess are other spellings of Ok used by callers.
    /// </summary>
    public enum StatusEnum
    {
        Ok = 0,
        WithErros = 1,
        OK = Ok,
        Success = Ok,
        Sucess = Ok,
    }
}
