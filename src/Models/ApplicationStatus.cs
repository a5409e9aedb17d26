using System.ComponentModel.DataAnnotations;

namespace LEA.Models
{
    /// <summary>
    /// The stages of an application, in the order they are shown; the display names are the German
    /// labels of the UI.
    /// </summary>
    public enum ApplicationStatus
    {
        [Display(Name = "Beworben")]
        Applied,

        [Display(Name = "Vorstellungsgespräch")]
        Interview,

        [Display(Name = "Angebot")]
        Offer,

        [Display(Name = "Abgelehnt")]
        Rejected
    }
}
