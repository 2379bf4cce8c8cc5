// Stands in for the camera SDK BGAPI2's exceptions, written from 031's camera search.
namespace BGAPI2.Exceptions
{
    public interface IException
    {
        string GetErrorDescription();
    }

    public class NotAvailableException : global::System.Exception, IException
    {
        public NotAvailableException(string name) : base(name + " is not available")
        {
        }

        public string GetErrorDescription() => Message;
    }
}
