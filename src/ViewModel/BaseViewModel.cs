/*
 * Provides a base for view models that raises property-change notifications and checks properties
 * against their ValidationAttribute annotations, reporting failures through INotifyDataErrorInfo.
 * The first instance of each concrete type reads the type's properties through PropertyCache and
 * stores their attributes in a static map that all later instances of that type reuse.
 * ValidateProperty reads a property's current value, runs its attributes, and adds or removes one
 * InvalidResult per attribute type in a per-instance error map, raising ErrorsChanged when that
 * list changes. Validate runs this over every cached property. Set assigns a backing field,
 * notifies and marks the instance dirty, and Reset clears values, dirtiness and errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Object_Desktop_Manager.Utilities;

namespace Object_Desktop_Manager.ViewModel
{
    public abstract class BaseViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Keyed by runtime type, then by property name. A property with no validation attributes
        /// still gets an empty list, so a lookup fails only for a name that PropertyCache did not
        /// return.
        /// </summary>
        protected static readonly Dictionary<Type, Dictionary<string, List<ValidationAttribute>>> _validationAttributes = new Dictionary<Type, Dictionary<string, List<ValidationAttribute>>>();
        /// <summary>
        /// Lists are created on a property's first failure and kept afterwards, even when emptied,
        /// so an entry with an empty list means the property is currently valid.
        /// </summary>
        protected readonly Dictionary<string, List<InvalidResult>> _validationErrors = new Dictionary<string, List<InvalidResult>>();
        /// <summary>
        /// Stays null until the HasErrors getter or Reset assigns it, and IsValid treats null as
        /// meaning validation has never run.
        /// </summary>
        private bool? _hasErrors;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected BaseViewModel()
        {
            // This runs in the base constructor, but GetType() already returns the derived type,
            // so the cache is filled for the concrete class.
            CacheValidationAttributes();
        }

        /// <summary>
        /// Set turns this on for every changed property except HasErrors, and within this class
        /// only Reset turns it off.
        /// </summary>
        public bool IsDirty { get; internal set; }

        public bool HasErrors
        {
            get
            {
                var hasErrors = false;

                // Any non-empty list counts as an error, so properties whose lists were emptied by
                // later validation do not count.
                foreach (var error in _validationErrors.Values)
                {
                    if (error.Count > 0)
                    {
                        hasErrors = true;
                        break;
                    }
                }

                // On the first read, _hasErrors is null, so the result is always stored and
                // HasErrors notifies even when it is false. After that, it notifies only when the
                // result flips.
                if (hasErrors != _hasErrors)
                {
                    Set("HasErrors", ref _hasErrors, hasErrors);
                }

                return hasErrors;
            }
        }

        public bool IsValid
        {
            get
            {
                // Only the first read runs a full Validate. The HasErrors read below then stores a
                // value, so later reads report the stored errors without validating again.
                if (!_hasErrors.HasValue)
                {
                    Validate();
                }

                return !HasErrors;
            }
        }

        public virtual IEnumerable GetErrors(string propertyName)
        {
            List<InvalidResult> validationErrors;

            // Returns null for a null or empty name and for a property that has never failed.
            // Otherwise it returns the live list, which may be empty.
            if (!String.IsNullOrEmpty(propertyName) && _validationErrors.TryGetValue(propertyName, out validationErrors))
            {
                return validationErrors;
            }

            return null;
        }

        protected void RaiseErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        public virtual bool ValidateProperty(string propertyName)
        {
            return ValidateProperty_Internal(propertyName);
        }

        public virtual bool ValidateProperty(string propertyName, ValidationPropertyOverride propertyOverride)
        {
            return ValidateProperty_Internal(propertyName, propertyOverride);
        }

        protected virtual bool ValidateProperty_Internal(string propertyName, ValidationPropertyOverride propertyOverride = ValidationPropertyOverride.None)
        {
            List<InvalidResult> results;
            // results stays null if the property has never failed. With Disabled, the checks below
            // are skipped and the return value reflects whatever errors are already stored.
            _validationErrors.TryGetValue(propertyName, out results);

            bool errorListChanged = false;

            if (propertyOverride != ValidationPropertyOverride.Disabled)
            {
                Type objType = this.GetType();

                List<ValidationAttribute> attributes;
                // Throws for a name with no entry in the type's attribute map.
                if (!_validationAttributes[objType].TryGetValue(propertyName, out attributes))
                {
                    throw new ArgumentException("A property with the name \"" + propertyName + "\" does not exist for the " + objType.Name + " Type, and therefore cannot be validated.");
                }

                if (attributes.Count == 0)
                {
                    return true;
                }

                object value;
                PropertyCache.GetValue(this, objType, propertyName, out value);

                foreach (var attribute in attributes)
                {
                    // Skipping these attributes also bypasses the removal branch, so an error they
                    // stored earlier stays in the list.
                    if (propertyOverride == ValidationPropertyOverride.NotRequired && 
                        (attribute is RequiredAttribute || attribute is NotEmptyAttribute))
                    {
                        continue;
                    }

                    bool validationIsValid = false;

                    // CustomValidationAttribute is given a ValidationContext for this view model.
                    // Other attributes are checked with IsValid(value) alone.
                    // ValidationResult.Success is null, so a null result means the value passed.
                    if (attribute is CustomValidationAttribute customValidationAttribute)
                    {
                        if (customValidationAttribute.GetValidationResult(value, new ValidationContext(this)) == ValidationResult.Success)
                        {
                            validationIsValid = true;
                        }
                    }
                    else if (attribute.IsValid(value))
                    {
                        validationIsValid = true;
                    }

                    // Get hash code of validator type
                    int validatorHashCode = attribute.TypeId.GetHashCode();

                    // If we are invalid, add to error dictionary
                    if (!validationIsValid)
                    {
                        // Only add one error per validator type
                        if (results == null || !results.Any(error => error.ValidatorHashCode == validatorHashCode))
                        {
                            // Example: a failing StringLength adds one error and sets
                            // errorListChanged. Validating again while the value is still invalid
                            // finds the same TypeId, adds nothing and raises no event.
                            if (results == null)
                            {
                                results = new List<InvalidResult>();
                                _validationErrors.Add(propertyName, results);
                            }

                            // Passing an empty name fills the attribute's field-name placeholder
                            // with nothing.
                            results.Add(new InvalidResult(attribute.FormatErrorMessage(string.Empty), validatorHashCode));
                            errorListChanged = true;
                        }
                    }
                    // If we are valid, remove an existing error from dictionary (if one exists)
                    else if (results != null)
                    {
                        // Search through errors with validator hash code (this gives a unique list per property, each with a unique set of validator types)
                        InvalidResult existingError = results.FirstOrDefault(error => error.ValidatorHashCode == validatorHashCode);

                        // Remove an existing error
                        if (existingError != null)
                        {
                            // Removing the error also counts as a change, so ErrorsChanged is
                            // raised below.
                            results.Remove(existingError);
                            errorListChanged = true;
                        }
                    }
                }
            }

            if (errorListChanged)
            {
                // Raised at most once per call, and only when the error list for this property
                // gained or lost an entry.
                RaiseErrorsChanged(propertyName);
            }

            // This checks the whole stored list, so errors kept from skipped attributes still make
            // the property invalid.
            return results == null || results.Count == 0;
        }

        public virtual bool Validate()
        {
            return Validate_Internal(null);
        }

        public virtual bool Validate(Dictionary<string, ValidationPropertyOverride> propertyOverrides)
        {
            return Validate_Internal(propertyOverrides);
        }

        protected virtual bool Validate_Internal(Dictionary<string, ValidationPropertyOverride> propertyOverrides)
        {
            Type objType = this.GetType();
            bool allValid = true;

            foreach (var property in _validationAttributes[objType])
            {
                // A null or empty override map means every property uses None. Otherwise, each
                // property without an entry also falls back to None.
                if (propertyOverrides == null || propertyOverrides.Count == 0)
                {
                    // The loop does not stop at the first failure, so every property's stored
                    // errors are brought up to date.
                    if (!ValidateProperty_Internal(property.Key))
                    {
                        allValid = false;
                    }
                }
                else
                {
                    ValidationPropertyOverride propertyOverride;

                    if (!ValidateProperty_Internal(property.Key, propertyOverrides.TryGetValue(property.Key, out propertyOverride) ? propertyOverride : ValidationPropertyOverride.None))
                    {
                        allValid = false;
                    }
                }
            }

            return allValid;
        }

        private void CacheValidationAttributes()
        {
            Type objType = GetType();
            Dictionary<string, List<ValidationAttribute>> validationCollection;

            // Later instances of a type that is already cached skip the scan entirely.
            if (_validationAttributes.TryGetValue(objType, out validationCollection))
            {
                return;
            }

            validationCollection = new Dictionary<string, List<ValidationAttribute>>();

            var properties = PropertyCache.GetPropertyInfos(objType);

            foreach (var property in properties)
            {
                // The true argument also collects attributes inherited from base declarations.
                var attributes = (property.GetCustomAttributes(true)).OfType<ValidationAttribute>().ToList();
                validationCollection.Add(property.Name, attributes);
            }

            _validationAttributes.Add(objType, validationCollection);
        }

        public void ResetValidation()
        {
            // Keys and lists are kept and only emptied, and ErrorsChanged fires just for
            // properties that had errors. _hasErrors is left unchanged here.
            foreach (var error in _validationErrors)
            {
                if (error.Value.Count > 0)
                {
                    error.Value.Clear();
                    RaiseErrorsChanged(error.Key);
                }
            }
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool Set<T>(string propertyName, ref T fieldRef, T newValue)
        {
            // When the value is equal, nothing is assigned, PropertyChanged is not raised, IsDirty
            // is unchanged, and the method returns false.
            if (EqualityComparer<T>.Default.Equals(fieldRef, newValue))
            {
                return false;
            }

            fieldRef = newValue;
            RaisePropertyChanged(propertyName);

            if (propertyName != "HasErrors")
            {
                this.IsDirty = true;
            }

            return true;
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T fieldRef, T newValue)
        {
            // The lambda body must be a plain member access such as () => Name; any other
            // expression makes the cast throw.
            return Set(((MemberExpression)propertyExpression.Body).Member.Name, ref fieldRef, newValue);
        }

        public void Reset()
        {
            // ResetProperties may call Set and mark the instance dirty, so IsDirty is cleared
            // after it. Setting _hasErrors to false rather than null means IsValid will not
            // revalidate on its next read.
            ResetProperties();
            this.IsDirty = false;
            Set("HasErrors", ref _hasErrors, false);
            ResetValidation();
        }

        /// <summary>
        /// Subclasses restore their own fields here. Reset then clears dirtiness and errors.
        /// </summary>
        protected abstract void ResetProperties();
    }
}
