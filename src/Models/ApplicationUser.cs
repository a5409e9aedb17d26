/*
 * Extends the Identity user with a required full name of at most 100 characters and a registration
 * timestamp, which defaults to the UTC time at which the object is constructed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Identity;

namespace LEA.Models
{
    public class ApplicationUser : IdentityUser
    {
        [Required(ErrorMessage = "Bitte geben Sie Ihren vollständigen Namen an.")]
        [StringLength(100, ErrorMessage = "Der Name darf maximal {1} Zeichen lang sein.")]
        [Display(Name = "Vollständiger Name")]
        public string FullName { get; set; } = string.Empty;

        [Display(Name = "Registriert am")]
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    }
}
