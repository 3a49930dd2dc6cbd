using System;

namespace MaintenanceCheck.Flexnet
{
    //Thrown when creating Flexnet client fails.
    public class CreateClientException : Exception
    {
        public CreateClientException()
        {
        }

        public CreateClientException(string message)
            : base(message)
        {
        }
    }
   
    //Thrown when creating the Flexnet request fails
    public class CreateRequestException : Exception
    {
        public CreateRequestException(){
        }

        public CreateRequestException(string message)
            : base(message)
        {
        }
    }

    //Thrown when sending the request to the server fails
    public class SendRequestException : Exception
    {
        public SendRequestException()
        {
        }

        public SendRequestException(string message)
            : base(message)
        {
        }
    }

    //Thrown when sending the request to the server returned in a pending state. 
    public class ShortCodePendingException :Exception
    {
        public ShortCodePendingException()
        {
        }

        public ShortCodePendingException(string message)
            : base(message)
        {
        }

    }

    public class ShortCodeGenerateException : Exception
    {
        public ShortCodeGenerateException()
        {
        }

        public ShortCodeGenerateException(string message)
            : base(message)
        {
        }

    }

    public class ShortCodeCancelException : Exception
    {
        public ShortCodeCancelException()
        {
        }

        public ShortCodeCancelException(string message)
            : base(message)
        {
        }

    }

    /// <summary>
    /// Thrown by ProcessResponse when native processing of a server response returns zero.
    /// </summary>
    public class ProcessResponseException : Exception
    {
        public ProcessResponseException()
        {
        }

        public ProcessResponseException(string message)
            : base(message)
        {
        }

    }
}
