/*
 * Flattens an application and its contact into one form model, repeating the entities' validation
 * rules and messages. Contact fields carry a Contact prefix instead of a nested object. The last
 * three properties hold status choices, a heading and button text for the view rather than
 * application data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using LEA.Models;

namespace LEA.ViewModels
{
    public class ApplicationFormViewModel
    {
        /// <summary>
        /// Nullable so the model can describe an application that has no database key yet.
        /// </summary>
        public int? Id { get; set; }

        [StringLength(200, ErrorMessage = "Die Quelle darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Quelle")]
        public string? Source { get; set; }

        [Display(Name = "Notizen"), DataType(DataType.MultilineText)]
        public string? Notes { get; set; }

        // --- Kontaktdaten ---
        [Display(Name = "Name")]
        public string? ContactName { get; set; }

        /// <summary>
        /// An empty value passes; only a non-empty entry is checked for e-mail format, and the same
        /// holds for the phone number below.
        /// </summary>
        [EmailAddress(ErrorMessage = "Bitte eine gültige E-Mail-Adresse eingeben.")]
        [Display(Name = "E-Mail")]
        public string? ContactEmail { get; set; }

        [Phone(ErrorMessage = "Bitte eine gültige Telefonnummer eingeben.")]
        [Display(Name = "Telefon")]
        public string? ContactPhone { get; set; }

        // --- Hauptdaten der Bewerbung ---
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

        [Display(Name = "Beworben am"), DataType(DataType.Date)]
        public DateTime AppliedOn { get; set; } = DateTime.Today;

        /// <summary>
        /// Defaults to an empty sequence so a view can enumerate it even when the options were
        /// never filled.
        /// </summary>
        public IEnumerable<SelectListItem> StatusOptions { get; set; } = Enumerable.Empty<SelectListItem>();

        public string Heading { get; set; } = string.Empty;

        public string SubmitText { get; set; } = string.Empty;
    }
}
