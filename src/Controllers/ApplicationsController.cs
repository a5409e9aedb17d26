/*
 * Serves a signed-in user's job application records: a filtered list with per-status counts, plus
 * create, edit, detail and delete actions. Every single-record action loads through
 * FindApplicationForCurrentUserAsync, which filters by the current user's id, so an id that
 * belongs to another user behaves exactly like a missing one and yields NotFound. Create and Edit
 * share ApplicationFormViewModel. When validation fails they rebuild its select list, heading and
 * button text before showing the form again. The optional Contact is created, updated or removed
 * depending on whether any of the three contact fields holds text. Successful writes put a message
 * in TempData and redirect to Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LEA.Data;
using LEA.Models;
using LEA.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using LEA.Extensions;

namespace LEA.Controllers
{
    /// <summary>
    /// Every action requires an authenticated user; GetCurrentUserId still throws if no user id can
    /// be read from the principal.
    /// </summary>
    [Authorize]
    public class ApplicationsController : Controller
    {
        private readonly AppDbContext _context;
        private readonly UserManager<ApplicationUser> _userManager;

        public ApplicationsController(AppDbContext context, UserManager<ApplicationUser> userManager)
        {
            _context = context;
            _userManager = userManager;
        }

        /// <summary>
        /// Both filters are optional and combine with AND. The list is always limited to the
        /// current user's rows.
        /// </summary>
        public async Task<IActionResult> Index(string? searchTerm, ApplicationStatus? status)
        {
            var userId = GetCurrentUserId();
            var query = _context.Applications
                .Include(a => a.Contact)
                .Where(a => a.UserId == userId);

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // Wraps the trimmed term in percent signs so LIKE does a substring match, e.g. "
                // acme " becomes "%acme%".
                var term = $"%{searchTerm.Trim()}%";
                // Nullable columns are compared as empty strings, so a null Source or Notes simply
                // fails to match. Contact fields are checked only when a contact exists.
                query = query.Where(a =>
                    EF.Functions.Like(a.Company, term) ||
                    EF.Functions.Like(a.Role, term) ||
                    EF.Functions.Like(a.Source ?? string.Empty, term) ||
                    EF.Functions.Like(a.Notes ?? string.Empty, term) ||
                    (a.Contact != null && (
                        EF.Functions.Like(a.Contact.FullName ?? string.Empty, term) ||
                        EF.Functions.Like(a.Contact.Email ?? string.Empty, term))));
            }

            if (status.HasValue)
            {
                query = query.Where(a => a.Status == status.Value);
            }

            // Most recently updated entries come first; ties are broken by the later AppliedOn
            // date.
            var applications = await query
                .OrderByDescending(a => a.UpdatedAt)
                .ThenByDescending(a => a.AppliedOn)
                .ToListAsync();

            // Counts and the total use this unfiltered query, so they describe all of the user's
            // applications regardless of the current search or status filter.
            var baseQuery = _context.Applications.Where(a => a.UserId == userId);
            var statusCounts = await baseQuery
                .GroupBy(a => a.Status)
                .Select(g => new { Status = g.Key, Count = g.Count() })
                .ToListAsync();

            // Builds one entry per enum value so the view can index every status. A status with no
            // rows maps to 0 instead of being absent.
            var statusCountDictionary = Enum.GetValues<ApplicationStatus>()
                .ToDictionary(s => s, s => statusCounts.FirstOrDefault(sc => sc.Status == s)?.Count ?? 0);

            var viewModel = new ApplicationListViewModel
            {
                Applications = applications,
                SearchTerm = searchTerm,
                StatusFilter = status,
                StatusOptions = GetStatusSelectList(status, includeAllOption: true),
                TotalApplications = await baseQuery.CountAsync(),
                StatusCounts = statusCountDictionary
            };

            return View(viewModel);
        }

        [HttpGet]
        public IActionResult Create()
        {
            // New forms start with today's local date and the Applied status preselected.
            var model = new ApplicationFormViewModel
            {
                AppliedOn = DateTime.Today,
                Status = ApplicationStatus.Applied,
                StatusOptions = GetStatusSelectList(ApplicationStatus.Applied),
                Heading = "Bewerbung hinzufügen",
                SubmitText = "Speichern"
            };

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Create(ApplicationFormViewModel model)
        {
            // StatusOptions, Heading and SubmitText are not posted back with the form, so they
            // must be set again before the view is shown.
            if (!ModelState.IsValid)
            {
                model.StatusOptions = GetStatusSelectList(model.Status);
                model.Heading = "Bewerbung hinzufügen";
                model.SubmitText = "Speichern";
                return View(model);
            }

            // Role and Company are trimmed without a null check, so they depend on having passed
            // model validation. Blank optional text becomes null rather than an empty string.
            // UpdatedAt is stored in UTC, while AppliedOn comes from the form.
            var application = new Application
            {
                Role = model.Role.Trim(),
                Company = model.Company.Trim(),
                Source = string.IsNullOrWhiteSpace(model.Source) ? null : model.Source.Trim(),
                Status = model.Status,
                AppliedOn = model.AppliedOn,
                Notes = string.IsNullOrWhiteSpace(model.Notes) ? null : model.Notes.Trim(),
                UserId = GetCurrentUserId(),
                UpdatedAt = DateTime.UtcNow
            };

            // A Contact row is created only if at least one contact field has non-whitespace text.
            if (HasContactInformation(model))
            {
                application.Contact = new Contact
                {
                    FullName = string.IsNullOrWhiteSpace(model.ContactName) ? null : model.ContactName.Trim(),
                    Email = string.IsNullOrWhiteSpace(model.ContactEmail) ? null : model.ContactEmail.Trim(),
                    Phone = string.IsNullOrWhiteSpace(model.ContactPhone) ? null : model.ContactPhone.Trim()
                };
            }

            // Adding the application also adds the attached Contact, so one SaveChangesAsync
            // inserts both.
            _context.Applications.Add(application);
            await _context.SaveChangesAsync();

            TempData["Success"] = "Die Bewerbung wurde gespeichert.";
            return RedirectToAction(nameof(Index));
        }

        [HttpGet]
        public async Task<IActionResult> Edit(int id)
        {
            var application = await FindApplicationForCurrentUserAsync(id);

            if (application is null)
            {
                return NotFound();
            }

            // Copies the stored entity into the form model. Contact fields stay null when the
            // application has no contact.
            var model = new ApplicationFormViewModel
            {
                Id = application.Id,
                Role = application.Role,
                Company = application.Company,
                Source = application.Source,
                Status = application.Status,
                AppliedOn = application.AppliedOn,
                Notes = application.Notes,
                ContactName = application.Contact?.FullName,
                ContactEmail = application.Contact?.Email,
                ContactPhone = application.Contact?.Phone,
                StatusOptions = GetStatusSelectList(application.Status),
                Heading = "Bewerbung bearbeiten",
                SubmitText = "Änderungen speichern"
            };

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Edit(int id, ApplicationFormViewModel model)
        {
            // The route id must match the id posted in the form, otherwise the request is treated
            // as not found.
            if (id != model.Id)
            {
                return NotFound();
            }

            if (!ModelState.IsValid)
            {
                model.StatusOptions = GetStatusSelectList(model.Status);
                model.Heading = "Bewerbung bearbeiten";
                model.SubmitText = "Änderungen speichern";
                return View(model);
            }

            // Reloads the entity scoped to the current user instead of trusting the posted model.
            // A posted id owned by someone else therefore ends in NotFound.
            var application = await FindApplicationForCurrentUserAsync(id);

            if (application is null)
            {
                return NotFound();
            }

            application.Role = model.Role.Trim();
            application.Company = model.Company.Trim();
            application.Source = string.IsNullOrWhiteSpace(model.Source) ? null : model.Source.Trim();
            application.Status = model.Status;
            application.AppliedOn = model.AppliedOn;
            application.Notes = string.IsNullOrWhiteSpace(model.Notes) ? null : model.Notes.Trim();
            application.UpdatedAt = DateTime.UtcNow;

            if (HasContactInformation(model))
            {
                // The first contact field entered on an application that had none creates a new
                // Contact here.
                if (application.Contact is null)
                {
                    application.Contact = new Contact();
                }

                application.Contact.FullName = string.IsNullOrWhiteSpace(model.ContactName) ? null : model.ContactName.Trim();
                application.Contact.Email = string.IsNullOrWhiteSpace(model.ContactEmail) ? null : model.ContactEmail.Trim();
                application.Contact.Phone = string.IsNullOrWhiteSpace(model.ContactPhone) ? null : model.ContactPhone.Trim();
            }
            else if (application.Contact is not null)
            {
                _context.Contacts.Remove(application.Contact);
            }

            // One save persists the application changes together with the contact insert, update
            // or removal.
            await _context.SaveChangesAsync();

            TempData["Success"] = "Die Bewerbung wurde aktualisiert.";
            return RedirectToAction(nameof(Index));
        }

        [HttpGet]
        public async Task<IActionResult> Details(int id)
        {
            var application = await FindApplicationForCurrentUserAsync(id);

            if (application is null)
            {
                return NotFound();
            }

            // The entity is passed with its Contact already loaded by the lookup helper.
            return View(application);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Delete(int id)
        {
            var application = await FindApplicationForCurrentUserAsync(id);

            if (application is null)
            {
                return NotFound();
            }

            // The entity was loaded with user scoping, so only the owner's record can be removed
            // here.
            _context.Applications.Remove(application);
            await _context.SaveChangesAsync();

            TempData["Success"] = "Die Bewerbung wurde gelöscht.";
            return RedirectToAction(nameof(Index));
        }

        /// <summary>
        /// Includes Contact because Edit, Details and Delete all read or change it. Returns null
        /// both for unknown ids and for ids owned by other users.
        /// </summary>
        private async Task<Application?> FindApplicationForCurrentUserAsync(int id)
        {
            var userId = GetCurrentUserId();

            return await _context.Applications
                .Include(a => a.Contact)
                .Where(a => a.UserId == userId)
                .FirstOrDefaultAsync(a => a.Id == id);
        }

        /// <summary>
        /// Option values are enum names, so a posted value binds back to ApplicationStatus. The
        /// optional leading entry has an empty value, which binds to a null status and means no
        /// filter. Only the option matching selectedStatus is marked selected, or the leading entry
        /// when it is null.
        /// </summary>
        private IEnumerable<SelectListItem> GetStatusSelectList(ApplicationStatus? selectedStatus, bool includeAllOption = false)
        {
            var items = Enum.GetValues<ApplicationStatus>()
                .Select(status => new SelectListItem
                {
                    Text = status.GetDisplayName(),
                    Value = status.ToString(),
                    Selected = selectedStatus is not null && selectedStatus.Value == status
                })
                .ToList();

            if (includeAllOption)
            {
                items.Insert(0, new SelectListItem
                {
                    Text = "Alle Status",
                    Value = string.Empty,
                    Selected = selectedStatus is null
                });
            }

            return items;
        }

        /// <summary>
        /// Whitespace-only input counts as empty, matching how the fields are later stored as null.
        /// </summary>
        private bool HasContactInformation(ApplicationFormViewModel model)
        {
            return !string.IsNullOrWhiteSpace(model.ContactName)
                   || !string.IsNullOrWhiteSpace(model.ContactEmail)
                   || !string.IsNullOrWhiteSpace(model.ContactPhone);
        }

        /// <summary>
        /// Throws InvalidOperationException when the principal has no user id instead of returning
        /// null, so callers always receive a non-null id.
        /// </summary>
        private string GetCurrentUserId()
        {
            return _userManager.GetUserId(User) ?? throw new InvalidOperationException("Benutzer ist nicht angemeldet.");
        }
    }
}
