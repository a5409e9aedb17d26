/*
 * Builds the start page. A signed-in user gets a dashboard of their own applications, read from
 * AppDbContext and filtered by the Identity user id, while a visitor gets an empty model. Error
 * renders the error page with an id that ties the response to the trace of its request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LEA.Data;
using LEA.Models;
using LEA.ViewModels;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace LEA.Controllers
{
    public class HomeController : Controller
    {
        private readonly AppDbContext _context;
        private readonly UserManager<ApplicationUser> _userManager;

        public HomeController(AppDbContext context, UserManager<ApplicationUser> userManager)
        {
            _context = context;
            _userManager = userManager;
        }

        /// <summary>
        /// A visitor gets the welcome only. For a signed-in user the counts cover all of the user's
        /// applications, the recent ones are the five last updated, and the chart has one entry for
        /// each of the last six months up to this one, counted by AppliedOn, 0 for an empty month.
        /// </summary>
        public async Task<IActionResult> Index()
        {
            // GetUserAsync resolves the cookie principal to a stored user and gives null for a
            // visitor, which selects the welcome-only branch.
            var user = await _userManager.GetUserAsync(User);

            if (user is null)
            {
                return View(new DashboardViewModel());
            }

            // This stays a query. Each of the three awaits below sends its own database query, and
            // all of them are limited to this user's rows.
            var applications = _context.Applications.Where(a => a.UserId == user.Id);
            // Statuses with no entries are absent from the dictionary, and GetValueOrDefault turns
            // them into 0. The total sums every group present.
            var statusCounts = await applications
                .GroupBy(a => a.Status)
                .Select(g => new { Status = g.Key, Count = g.Count() })
                .ToDictionaryAsync(g => g.Status, g => g.Count);

            // With a current month of 2, AddMonths(-5) crosses the year to month 9 of the year
            // before, so the six buckets are 9, 10, 11, 12, 1 and 2.
            var firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-5);
            // Only a lower bound is applied here; the dates are counted per month in memory below.
            var appliedDates = await applications
                .Where(a => a.AppliedOn >= firstMonth)
                .Select(a => a.AppliedOn)
                .ToListAsync();

            var model = new DashboardViewModel
            {
                IsAuthenticated = true,
                FullName = user.FullName,
                TotalApplications = statusCounts.Values.Sum(),
                AppliedCount = statusCounts.GetValueOrDefault(ApplicationStatus.Applied),
                InterviewCount = statusCounts.GetValueOrDefault(ApplicationStatus.Interview),
                OfferCount = statusCounts.GetValueOrDefault(ApplicationStatus.Offer),
                RejectedCount = statusCounts.GetValueOrDefault(ApplicationStatus.Rejected),
                RecentApplications = await applications
                    .OrderByDescending(a => a.UpdatedAt)
                    .Take(5)
                    .ToListAsync(),
                MonthlyApplications = Enumerable.Range(0, 6)
                    .Select(i => firstMonth.AddMonths(i))
                    .Select(month => new MonthlyApplicationStat(
                        month.ToString("MM/yyyy", CultureInfo.InvariantCulture),
                        appliedDates.Count(d => d.Year == month.Year && d.Month == month.Month)))
                    .ToList()
            };

            return View(model);
        }

        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // The Activity id is preferred, and the request's TraceIdentifier is used when no
            // Activity is running.
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
