/*
 * Holds the failure message for a ContDoc file validation, set in the constructor.
 */
namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ContDocFileValidationEventArgs
    {
        public ContDocFileValidationEventArgs(string failMessage)
        {
            FailMessage = failMessage;
        }

        public string FailMessage { get; set; }
    }
}
