/*
 * Bundles a list of applications with the search term, an optional status filter, status choices
 * and per-status counts for a list page.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using LEA.Models;

namespace LEA.ViewModels
{
    public class ApplicationListViewModel
    {
        public IEnumerable<Application> Applications { get; set; } = new List<Application>();

        public string? SearchTerm { get; set; }

        public ApplicationStatus? StatusFilter { get; set; }

        public IEnumerable<SelectListItem> StatusOptions { get; set; } = new List<SelectListItem>();

        public int TotalApplications { get; set; }

        public IDictionary<ApplicationStatus, int> StatusCounts { get; set; } = new Dictionary<ApplicationStatus, int>();

        public int AppliedCount => GetCount(ApplicationStatus.Applied);

        public int InterviewCount => GetCount(ApplicationStatus.Interview);

        public int OfferCount => GetCount(ApplicationStatus.Offer);

        public int RejectedCount => GetCount(ApplicationStatus.Rejected);

        /// <summary>
        /// Returns 0 for a status missing from StatusCounts instead of throwing; for example,
        /// counts holding only Offer=2 give OfferCount 2 and the other three counts 0.
        /// </summary>
        private int GetCount(ApplicationStatus status) =>
            StatusCounts.TryGetValue(status, out var count) ? count : 0;
    }
}
