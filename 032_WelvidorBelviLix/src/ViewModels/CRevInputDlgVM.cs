 #region Namespaces
using Welvidor.WPFAPI.ViewModels;
using System.Linq.Expressions;
#endregion

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A model for a dialog with two input values.
    /// </summary>
    public class CRevInputDlgVM<TInput> : ModalDlgVM
    {
        public TInput InputValue1
        {
            get { return PropertyValue(() => InputValue1); }
            set { SetPropertyValue(() => InputValue1, value); }
        }

        public TInput InputValue2
        {
            get { return PropertyValue(() => InputValue2); }
            set { SetPropertyValue(() => InputValue2, value); }
        }

        /// <summary>
        /// OK is allowed when the first given input value is not empty.
        /// </summary>
        /// <returns>True if OK can be executed.</returns>
        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (!InUse)
                return false;

            // When the first value is non-null, its text alone decides; the second value is only
            // consulted when the first is null.
            if (InputValue1 != null)
            {
                return !string.IsNullOrEmpty(InputValue1.ToString());
            }

            return InputValue2 != null && !string.IsNullOrEmpty(InputValue2.ToString());
        }
    }
}
