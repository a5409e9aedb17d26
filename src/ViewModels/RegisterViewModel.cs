/*
 * Binds and validates the registration form, requiring a name, an e-mail, a password and its
 * repetition.
 */
using System.ComponentModel.DataAnnotations;

namespace LEA.ViewModels
{
    public class RegisterViewModel
    {
        [Required(ErrorMessage = "Bitte geben Sie Ihren vollständigen Namen an.")]
        [StringLength(100, ErrorMessage = "Der Name darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Vollständiger Name")]
        public string FullName { get; set; } = string.Empty;

        [Required(ErrorMessage = "Bitte geben Sie eine E-Mail-Adresse ein.")]
        [EmailAddress(ErrorMessage = "Bitte eine gültige E-Mail-Adresse eingeben.")]
        [DataType(DataType.EmailAddress)]
        [Display(Name = "E-Mail-Adresse")]
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// The password must have 6 to 100 characters; {2} in the message is replaced by
        /// MinimumLength, so a 4-character entry reports a minimum of 6.
        /// </summary>
        [Required(ErrorMessage = "Bitte geben Sie ein Passwort ein.")]
        [DataType(DataType.Password)]
        [StringLength(100, ErrorMessage = "Das Passwort muss mindestens {2} Zeichen enthalten.", MinimumLength = 6)]
        [Display(Name = "Passwort")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Compare checks ConfirmPassword against Password and fails with the mismatch message when
        /// they differ, for example abcdef against abcdeg.
        /// </summary>
        [Required(ErrorMessage = "Bitte wiederholen Sie das Passwort.")]
        [DataType(DataType.Password)]
        [Compare(nameof(Password), ErrorMessage = "Die Passwörter stimmen nicht überein.")]
        [Display(Name = "Passwort bestätigen")]
        public string ConfirmPassword { get; set; } = string.Empty;
    }
}
