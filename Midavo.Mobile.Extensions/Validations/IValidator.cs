/*
 * Declares a check over any object that returns a bool, plus a settable Message string.
 */
namespace Midavo.Mobile.Extensions.Validations
{
    public interface IValidator
    {
        string Message { get; set; }
        bool Check(object value);
        
    }
}
