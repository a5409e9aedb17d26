/*
 * End-to-end tests that drive the app over HTTP through LeaFactory clients. They cover
 * registration, sign-in and sign-out, the login redirect with ReturnUrl, the dashboard figures and
 * the error page. xUnit shares one LeaFactory instance across the tests of this class, and each
 * test uses its own e-mail address. Assertions search the rendered HTML for German texts.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace LEA.Tests
{
    public class AccountAndHomeTests : IClassFixture<LeaFactory>
    {
        private readonly LeaFactory _factory;

        public AccountAndHomeTests(LeaFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task Register_SignsInAndShowsOwnNameOnDashboard_TakenEmailRefused()
        {
            var client = await _factory.RegisterAsync("Erika Muster", "erika@example.de");

            var dashboard = await client.GetStringAsync("/");
            // The greeting with the new name shows that Register signed the user in.
            Assert.Contains("Hallo, Erika Muster", dashboard);

            // A second client without the cookie tries the same address again. Identity refuses
            // it, and the form comes back with its error summary instead of redirecting.
            var visitor = _factory.CreateClient();
            var response = await visitor.PostFormAsync("/Account/Register", "/Account/Register",
                ("FullName", "Andere"), ("Email", "erika@example.de"), ("Password", "Geheim1!"), ("ConfirmPassword", "Geheim1!"));
            Assert.Equal("/Account/Register", response.RequestMessage!.RequestUri!.AbsolutePath);
            Assert.Contains("validation-summary-errors", await response.Content.ReadAsStringAsync());
            // The start page still shows the register text to this client, so the refused attempt
            // signed no one in.
            Assert.Contains("Registrieren", await visitor.GetStringAsync("/"));
        }

        [Fact]
        public async Task Logout_ThenLogin_WithRightPasswordOnly()
        {
            var client = await _factory.RegisterAsync("Max Mustermann", "max@example.de");

            await client.PostFormAsync("/", "/Account/Logout");
            // After logout the same client is a visitor again: the name is gone and the sign-in
            // text shows.
            var visitorPage = await client.GetStringAsync("/");
            Assert.DoesNotContain("Max Mustermann", visitorPage);
            Assert.Contains("Anmelden", visitorPage);

            // A wrong password leaves the client signed out and shows the shared failure message.
            var refused = await client.PostFormAsync("/Account/Login", "/Account/Login",
                ("Email", "max@example.de"), ("Password", "Falsch1!"));
            Assert.Contains("Die Anmeldung ist fehlgeschlagen", await refused.Content.ReadAsStringAsync());

            await client.PostFormAsync("/Account/Login", "/Account/Login",
                ("Email", "max@example.de"), ("Password", "Geheim1!"), ("RememberMe", "true"));
            Assert.Contains("Hallo, Max Mustermann", await client.GetStringAsync("/"));
        }

        [Fact]
        public async Task Visitor_IsSentToLoginAndBackAfterSignIn()
        {
            await _factory.RegisterAsync("Lisa Laufer", "lisa@example.de");
            // Auto-redirect is off, so each 302 and its Location header can be inspected.
            var client = _factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var response = await client.GetAsync("/Applications");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The cookie's LoginPath receives the anonymous request, with the requested path
            // escaped into ReturnUrl.
            Assert.Equal("/Account/Login?ReturnUrl=%2FApplications", response.Headers.Location!.PathAndQuery);

            var login = await client.PostFormAsync(response.Headers.Location.PathAndQuery, "/Account/Login",
                ("Email", "lisa@example.de"), ("Password", "Geheim1!"), ("ReturnUrl", "/Applications"));
            Assert.Equal("/Applications", login.Headers.Location!.OriginalString);

            // An absolute ReturnUrl to another host is not local, so the login falls back to the
            // start page, written as /.
            var external = await client.PostFormAsync("/Account/Login", "/Account/Login",
                ("Email", "lisa@example.de"), ("Password", "Geheim1!"), ("ReturnUrl", "http://example.com/"));
            Assert.Equal("/", external.Headers.Location!.OriginalString);
        }

        [Fact]
        public async Task Dashboard_CountsAllEntriesAndTheLastSixMonths()
        {
            var client = await _factory.RegisterAsync("Paul Plan", "paul@example.de");
            var thisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Adds one entry of each status: two in this month, one two months back and one eight
            // months back.
            foreach (var (status, appliedOn) in new[]
            {
                ("Applied", thisMonth), ("Interview", thisMonth), ("Offer", thisMonth.AddMonths(-2)), ("Rejected", thisMonth.AddMonths(-8))
            })
            {
                await client.CreateApplicationAsync(("Role", "Entwickler"), ("Company", "Firma " + status),
                    ("Status", status), ("AppliedOn", appliedOn.ToString("yyyy-MM-dd")));
            }

            var dashboard = await client.GetStringAsync("/");

            Assert.Contains("Bewerbungen gesamt: <strong>4</strong>", dashboard);
            Assert.Contains("Beworben: 1", dashboard);
            Assert.Contains("Angebot: 1", dashboard);
            Assert.Contains("Abgelehnt: 1", dashboard);
            // The pattern pairs each MM/yyyy label with the number inside its bar div.
            var months = Regex.Matches(dashboard, "(\\d\\d/\\d{4}) <div class=\"bar\"[^>]*>(\\d+)<");
            Assert.Equal(6, months.Count);
            for (var i = 0; i < 6; i++)
            {
                var month = thisMonth.AddMonths(i - 5);
                // Index 5 is this month with 2 entries, and index 3 is two months back with 1. The
                // entry eight months back falls outside the chart but still counts toward the
                // total of 4.
                var expected = i == 5 ? 2 : i == 3 ? 1 : 0;
                Assert.Equal(month.ToString("MM/yyyy", CultureInfo.InvariantCulture), months[i].Groups[1].Value);
                Assert.Equal(expected.ToString(), months[i].Groups[2].Value);
            }
            // With only four entries, all of them are among the five last updated, including the
            // one outside the chart.
            Assert.Contains("Firma Rejected", dashboard);
        }

        [Fact]
        public async Task ErrorPage_ShowsRequestId()
        {
            var page = await _factory.CreateClient().GetStringAsync("/Home/Error");

            // Any non-empty id passes, because it comes from either the current Activity or the
            // trace identifier.
            Assert.Matches("Anfrage-ID: <code>[^<]+</code>", page);
        }
    }
}
