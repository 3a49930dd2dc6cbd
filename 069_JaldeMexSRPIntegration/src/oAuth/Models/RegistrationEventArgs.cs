using System;
using JaldeMex.SRP.Integration.Core;

namespace JaldeMex.SRP.Integration.oAuth.Models
{
    /// <summary>
    /// Represents the event args to handle the registration event.
    /// </summary>
    public class RegistrationEventArgs : EventArgs
    {
        #region properties
        /// <summary>
        /// Gets or sets the registration result.
        /// </summary>
        public RegistrationResult RegistrationResult { get; set; }
        /// <summary>
        /// Gets or sets the error message. Required when the registration fails.
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Gets or sets the user information. Required when the registration succeeds.
        /// </summary>
        public User User { get; set; }
        #endregion properties

        #region constructor

        /// <summary>
        /// Initializes a new instance of <see cref="RegistrationEventArgs"/> with the registration result.
        /// </summary>
        /// <param name="registrationResult"></param>
        public RegistrationEventArgs(RegistrationResult registrationResult)
        {
            // ErrorMessage and User stay null here. Consumers should branch on RegistrationResult
            // before reading either one.
            RegistrationResult = registrationResult;
        }
        /// <summary>
        /// Initializes a new instance of <see cref="RegistrationEventArgs"/> with the registration result and error message.
        /// </summary>
        /// <param name="registrationResult"></param>
        /// <param name="errorMessage"></param>
        public RegistrationEventArgs(RegistrationResult registrationResult, string errorMessage):this(registrationResult)
        {
            RegistrationResult = registrationResult;
            // Failure events use this overload, so User stays null.
            ErrorMessage = errorMessage;
        }
        /// <summary>
        /// Initializes a new instance of <see cref="RegistrationEventArgs"/> with the registration result and user information.
        /// </summary>
        /// <param name="registrationResult"></param>
        /// <param name="user"></param>
        public RegistrationEventArgs(RegistrationResult registrationResult, User user):this(registrationResult)
        {
            RegistrationResult = registrationResult;
            // Success events use this overload, so ErrorMessage stays null.
            User = user;
        }

        #endregion constructor
    }
}
