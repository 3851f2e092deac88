using System;
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Object_Desktop_Manager.Utilities
{
    /// <summary>
    /// Attribute used on collection properties that must not be empty (no items or null).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class NotEmptyAttribute : ValidationAttribute
    {

        #region Methods

        /// <summary>
        /// Only ICollection values can pass, and only with Count above zero; null, or an
        /// IEnumerable that is not an ICollection, fails even with items.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value is ICollection)
                return ((ICollection)value).Count > 0;
            else
                return false;
        }
        #endregion Methods

    }
}
