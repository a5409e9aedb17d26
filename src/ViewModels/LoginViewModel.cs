/*
 * Binds and validates the login form: the e-mail is required and format-checked, the password is
 * only required, and RememberMe is an optional flag.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;

namespace LEA.ViewModels
{
    public class LoginViewModel
    {
        [Required(ErrorMessage = "Bitte geben Sie eine E-Mail-Adresse ein.")]
        [EmailAddress(ErrorMessage = "Bitte eine gültige E-Mail-Adresse eingeben.")]
        [DataType(DataType.EmailAddress)]
        [Display(Name = "E-Mail-Adresse")]
        public string Email { get; set; } = string.Empty;

        [Required(ErrorMessage = "Bitte geben Sie ein Passwort ein.")]
        [DataType(DataType.Password)]
        [Display(Name = "Passwort")]
        public string Password { get; set; } = string.Empty;

        [Display(Name = "Angemeldet bleiben")]
        public bool RememberMe { get; set; }

        /// <summary>
        /// HiddenInput renders ReturnUrl as a hidden field, so the value travels back with the
        /// posted form.
        /// </summary>
        [HiddenInput]
        public string? ReturnUrl { get; set; }
    }
}
