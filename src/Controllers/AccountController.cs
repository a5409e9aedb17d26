/*
 * Handles registration, sign-in and sign-out through ASP.NET Core Identity. UserManager creates
 * accounts, and SignInManager issues and clears the auth cookie. Each POST action checks the
 * antiforgery token and the model state first. On failure it renders the same view model again
 * with its errors, and otherwise it redirects.
 */
using System.Threading.Tasks;
using LEA.Models;
using LEA.ViewModels;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;

namespace LEA.Controllers
{
    public class AccountController : Controller
    {
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly SignInManager<ApplicationUser> _signInManager;

        public AccountController(UserManager<ApplicationUser> userManager, SignInManager<ApplicationUser> signInManager)
        {
            _userManager = userManager;
            _signInManager = signInManager;
        }

        [HttpGet]
        public IActionResult Register()
        {
            return View(new RegisterViewModel());
        }

        /// <summary>
        /// The e-mail address is both user name and e-mail; Identity's errors (password rules, a
        /// taken address) are shown on the form. A new user is signed in at once.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Register(RegisterViewModel model)
        {
            // Failed data annotations stop here before Identity is called, and the posted values
            // are shown again.
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // Login trims the address the same way, so the stored user name and the entered one
            // still match when stray spaces are typed.
            var user = new ApplicationUser
            {
                UserName = model.Email.Trim(),
                Email = model.Email.Trim(),
                FullName = model.FullName.Trim()
            };

            var result = await _userManager.CreateAsync(user, model.Password);

            if (!result.Succeeded)
            {
                foreach (var error in result.Errors)
                {
                    // The empty key attaches each Identity error to the whole form rather than to
                    // one field, so it appears in the validation summary.
                    ModelState.AddModelError(string.Empty, error.Description);
                }

                return View(model);
            }

            // This gives a session cookie; only Login offers a lasting one, through RememberMe.
            await _signInManager.SignInAsync(user, isPersistent: false);
            return RedirectToAction("Index", "Home");
        }

        [HttpGet]
        public IActionResult Login(string? returnUrl = null)
        {
            return View(new LoginViewModel { ReturnUrl = returnUrl });
        }

        /// <summary>
        /// Redirects back to ReturnUrl only when it is a local URL, so the login cannot send the
        /// user to another site.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Login(LoginViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            var result = await _signInManager.PasswordSignInAsync(model.Email.Trim(), model.Password, model.RememberMe, lockoutOnFailure: false);

            if (!result.Succeeded)
            {
                // One message covers both an unknown address and a wrong password.
                ModelState.AddModelError(string.Empty, "Die Anmeldung ist fehlgeschlagen. Bitte prüfen Sie E-Mail-Adresse und Passwort.");
                return View(model);
            }

            if (Url.IsLocalUrl(model.ReturnUrl))
            {
                return LocalRedirect(model.ReturnUrl);
            }

            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Logout()
        {
            await _signInManager.SignOutAsync();
            return RedirectToAction("Index", "Home");
        }
    }
}
