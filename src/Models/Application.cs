/*
 * Describes one job application owned by a user, with an optional contact, validation rules and
 * German display labels. Role and Company are required and capped at 150 characters, and Source is
 * capped at 200. New instances start with the Applied status and today's date, and the required
 * UserId string links each application to its owner.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LEA.Models
{
    public class Application
    {
        public int Id { get; set; }

        [Display(Name = "Benutzer")]
        public ApplicationUser? User { get; set; }

        [Display(Name = "Ansprechpartner")]
        public Contact? Contact { get; set; }

        /// <summary>
        /// {1} in the error message is replaced by the maximum length, so an overlong role reports
        /// a limit of 150.
        /// </summary>
        [Required(ErrorMessage = "Bitte geben Sie eine Rolle oder Position an.")]
        [StringLength(150, ErrorMessage = "Der Titel darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Rolle / Position")]
        public string Role { get; set; } = string.Empty;

        [Required(ErrorMessage = "Bitte geben Sie ein Unternehmen an.")]
        [StringLength(150, ErrorMessage = "Der Firmenname darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Unternehmen")]
        public string Company { get; set; } = string.Empty;

        [Display(Name = "Status")]
        public ApplicationStatus Status { get; set; } = ApplicationStatus.Applied;

        /// <summary>
        /// AppliedOn defaults to the local date when the object is constructed, while UpdatedAt
        /// below defaults to the current UTC time, so the two defaults come from different clocks.
        /// </summary>
        [Display(Name = "Beworben am")]
        [DataType(DataType.Date)]
        public DateTime AppliedOn { get; set; } = DateTime.Today;

        [StringLength(200, ErrorMessage = "Die Quelle darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Quelle")]
        public string? Source { get; set; }

        [Display(Name = "Notizen")]
        [DataType(DataType.MultilineText)]
        public string? Notes { get; set; }

        [Display(Name = "Letzte Aktualisierung")]
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

        // Foreign Key
        [Required]
        public string UserId { get; set; } = string.Empty;
    }
}
