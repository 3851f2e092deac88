/*
 * Checks BaseViewModel's attribute-driven validation through a small model with one Required, one
 * NotEmpty and one StringLength(4) property. The tests cover Validate and HasErrors, the
 * per-property errors from GetErrors, the override flags of ValidateProperty, and ResetValidation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Object_Desktop_Manager.Utilities;
using Object_Desktop_Manager.ViewModel;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// The validation the login dialogs' view models rest on.
    /// </summary>
    public class BaseViewModelTests
    {
        private class SampleViewModel : BaseViewModel
        {
            [Required]
            public string Email { get; set; }

            [NotEmpty]
            public List<string> Keys { get; set; }

            [StringLength(4)]
            public string Code { get; set; }

            /// <summary>
            /// Left empty because none of these tests resets properties.
            /// </summary>
            protected override void ResetProperties()
            {
            }
        }

        /// <summary>
        /// A null result counts as zero errors; Cast lets Count work on the untyped sequence
        /// GetErrors returns.
        /// </summary>
        private static int ErrorCount(BaseViewModel model, string property)
        {
            return model.GetErrors(property)?.Cast<object>().Count() ?? 0;
        }

        [Fact]
        public void ErrorsAppearAndClear()
        {
            // Email and Keys are null and "too long" has 8 characters, so Required, NotEmpty and
            // StringLength(4) all fail at once, one error each.
            var model = new SampleViewModel { Code = "too long" };

            Assert.False(model.Validate());
            Assert.True(model.HasErrors);
            Assert.Equal(1, ErrorCount(model, nameof(SampleViewModel.Email)));
            Assert.Equal(1, ErrorCount(model, nameof(SampleViewModel.Keys)));
            Assert.Equal(1, ErrorCount(model, nameof(SampleViewModel.Code)));

            model.Email = "user@example.com";
            model.Keys = new List<string> { "KEY" };
            model.Code = "ok";
            Assert.True(model.Validate());
            Assert.False(model.HasErrors);
            // Only Email is checked by name here; HasErrors being false covers the other two.
            Assert.Equal(0, ErrorCount(model, nameof(SampleViewModel.Email)));
        }

        [Fact]
        public void OverridesSkipRules()
        {
            var model = new SampleViewModel { Code = "too long" };

            // NotRequired skips Required and NotEmpty only.
            Assert.True(model.ValidateProperty(nameof(SampleViewModel.Email), ValidationPropertyOverride.NotRequired));
            Assert.True(model.ValidateProperty(nameof(SampleViewModel.Keys), ValidationPropertyOverride.NotRequired));
            // "too long" still breaks StringLength(4), a rule NotRequired does not skip.
            Assert.False(model.ValidateProperty(nameof(SampleViewModel.Code), ValidationPropertyOverride.NotRequired));

            // Disabled skips every rule.
            Assert.True(model.ValidateProperty(nameof(SampleViewModel.Email), ValidationPropertyOverride.Disabled));
        }

        [Fact]
        public void ResetValidationClearsTheErrors()
        {
            var model = new SampleViewModel();
            // A new model leaves Email and Keys null, so there are errors for ResetValidation to
            // clear.
            Assert.False(model.Validate());

            model.ResetValidation();

            Assert.False(model.HasErrors);
            Assert.Equal(0, ErrorCount(model, nameof(SampleViewModel.Email)));
        }
    }
}
