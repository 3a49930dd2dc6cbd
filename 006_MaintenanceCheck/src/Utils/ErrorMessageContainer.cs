/*
 * Holds an activation error together with a short and a detailed error message.
 */
using MaintenanceCheck.Flexnet;

namespace MaintenanceCheck.Utils
{
    public class ErrorMessageContainer
    {
        public ActivationError ActivationError { get; set; }
           
        public string ErrorMessage { get; set; }

        public string DetailedErrorMessage { get; set; }
    }
}
