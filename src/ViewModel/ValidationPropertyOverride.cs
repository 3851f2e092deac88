using System;
using System.ComponentModel.DataAnnotations;
using Object_Desktop_Manager.Model;
using Object_Desktop_Manager.Utilities;

namespace Object_Desktop_Manager.ViewModel
{
    /// <summary>
    /// Enum indicating the presence of override of validation through custom attribute or ability of this validation module.
    /// </summary>
    public enum ValidationPropertyOverride
    {
        /// <summary>
        /// Indicates that no override was found, using default behavior.
        /// </summary>
        None,

        /// <summary>
        /// Overriding system - this is not required.
        /// </summary>
        NotRequired,

        /// <summary>
        /// Disabled validation for this property (assumes that it is valid).
        /// </summary>
        Disabled 
    }
}
