/*
 * Holds optional contact details for a single application; every field may be null, and Email and
 * Phone are format-checked only when a value is present.
 */
using System.ComponentModel.DataAnnotations;

namespace LEA.Models
{
    public class Contact
    {
        public int Id { get; set; }

        [StringLength(100, ErrorMessage = "Der Name darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Name")]
        public string? FullName { get; set; }

        [EmailAddress(ErrorMessage = "Bitte eine gültige E-Mail-Adresse eingeben.")]
        [Display(Name = "E-Mail")]
        public string? Email { get; set; }

        [Phone(ErrorMessage = "Bitte eine gültige Telefonnummer eingeben.")]
        [Display(Name = "Telefon")]
        public string? Phone { get; set; }

        /// <summary>
        /// ApplicationId and the Application navigation tie each contact to its application; the
        /// null-forgiving default only silences nullable warnings until the navigation is loaded or
        /// assigned.
        /// </summary>
        public int ApplicationId { get; set; }

        public Application Application { get; set; } = null!;
    }
}
