/*
 * Pairs a validation error message with the hash code of the validator that produced it. ToString
 * returns only the message, so printing or binding an instance shows just the error text.
 */
namespace Object_Desktop_Manager.Utilities
{
    public class InvalidResult
    {
        #region Constructor

        public InvalidResult(string errorMessage, int validatorHashCode)
        {
            ErrorMessage = errorMessage;
            ValidatorHashCode = validatorHashCode;
        }

        #endregion Constructor

        #region Properties

        public string ErrorMessage { get; set; }

        public int ValidatorHashCode { get; set; }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            return ErrorMessage;
        }

        #endregion Methods

    }
}
