/*
 * End-to-end tests of the applications pages, each test with its own registered user. They cover
 * creating an entry with a contact, server-side form validation, search and status filter, editing
 * and deleting. They also check that another user's entry answers 404. Results are read from the
 * rendered HTML of the list, details and edit pages, so the expected texts are German labels and
 * dd.MM.yyyy dates.
 */
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LEA.Tests
{
    public class ApplicationsTests : IClassFixture<LeaFactory>
    {
        private readonly LeaFactory _factory;

        public ApplicationsTests(LeaFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task Create_WithContact_ShowsInListAndDetails()
        {
            var client = await _factory.RegisterAsync("Anna Arbeit", "anna@example.de");

            // The returned id addresses the entry in the Details and Edit URLs below.
            var id = await client.CreateApplicationAsync(("Role", "Backend-Entwicklerin"), ("Company", "Nordlicht GmbH"),
                ("Source", "Jobbörse"), ("Status", "Interview"), ("AppliedOn", "2026-11-03"), ("Notes", "Zweites Gespräch"),
                ("ContactName", "Jan Berg"), ("ContactEmail", "jan@nordlicht.de"), ("ContactPhone", "040 123456"));

            var list = await client.GetStringAsync("/Applications");
            Assert.Contains("Nordlicht GmbH", list);
            Assert.Contains("Jan Berg", list);
            // A date posted as yyyy-MM-dd is expected back in the list as dd.MM.yyyy.
            Assert.Contains("03.11.2026", list);
            var details = await client.GetStringAsync($"/Applications/Details/{id}");
            Assert.Contains("Backend-Entwicklerin", details);
            // The Interview status is shown by its German display text, HTML-encoded, so ä appears
            // as &#xE4;.
            Assert.Contains("Vorstellungsgespr&#xE4;ch", details);
            Assert.Contains("jan@nordlicht.de", details);
            Assert.Contains("040 123456", details);
        }

        [Fact]
        public async Task Create_WithEmptyRole_ShowsTheFormAgainAndStoresNothing()
        {
            var client = await _factory.RegisterAsync("Bernd Brot", "bernd@example.de");

            // An empty Role must fail validation. The form comes back with the message and keeps
            // the other entered values.
            var response = await client.PostFormAsync("/Applications/Create", "/Applications/Create",
                ("Role", ""), ("Company", "Leer AG"), ("Status", "Applied"), ("AppliedOn", "2026-12-01"));

            var page = await response.Content.ReadAsStringAsync();
            Assert.Contains("Bitte geben Sie eine Rolle oder Position an.", page);
            Assert.Contains("value=\"Leer AG\"", page);
            // The list shows its empty text, so nothing was saved for this user.
            Assert.Contains("Keine Bewerbungen gefunden.", await client.GetStringAsync("/Applications"));
        }

        [Fact]
        public async Task SearchAndStatusFilter_NarrowTheListButNotTheCounts()
        {
            var client = await _factory.RegisterAsync("Clara Such", "clara@example.de");
            // This entry can match "beta-mail" only through its contact e-mail, which shows that
            // the search covers contact fields as well as the company.
            await client.CreateApplicationAsync(("Role", "Analystin"), ("Company", "Alpha AG"), ("Status", "Applied"),
                ("AppliedOn", "2026-12-01"), ("ContactEmail", "kontakt@beta-mail.de"));
            await client.CreateApplicationAsync(("Role", "Beraterin"), ("Company", "Gamma KG"), ("Status", "Offer"),
                ("AppliedOn", "2026-12-02"));

            // The lowercase term is expected to find the company that is written with a capital
            // letter.
            var byCompany = await client.GetStringAsync("/Applications?searchTerm=alpha");
            var byContactEmail = await client.GetStringAsync("/Applications?searchTerm=beta-mail");
            var byStatus = await client.GetStringAsync("/Applications?status=Offer");

            Assert.Contains("Alpha AG", byCompany);
            Assert.DoesNotContain("Gamma KG", byCompany);
            Assert.Contains("Alpha AG", byContactEmail);
            Assert.DoesNotContain("Gamma KG", byContactEmail);
            Assert.Contains("Gamma KG", byStatus);
            Assert.DoesNotContain("Alpha AG", byStatus);
            // The chosen status stays selected in the filter dropdown.
            Assert.Contains("<option selected=\"selected\" value=\"Offer\">", byStatus);
            // The summary counts ignore both the search and the status filter and always cover
            // both of this user's entries.
            foreach (var page in new[] { byCompany, byContactEmail, byStatus })
            {
                Assert.Contains("Gesamt: <strong>2</strong>", page);
                Assert.Contains("Beworben: 1", page);
                Assert.Contains("Angebot: 1", page);
            }
        }

        [Fact]
        public async Task Edit_ChangesTheFields_AndBlankContactFieldsRemoveTheContact()
        {
            var client = await _factory.RegisterAsync("Dora Dreh", "dora@example.de");
            var id = await client.CreateApplicationAsync(("Role", "Testerin"), ("Company", "Alt GmbH"), ("Status", "Applied"),
                ("AppliedOn", "2026-12-01"), ("ContactName", "Olaf Alt"));

            Assert.Contains("value=\"Olaf Alt\"", await client.GetStringAsync($"/Applications/Edit/{id}"));
            // Blank and whitespace-only contact fields sent on edit are expected to remove the
            // contact, so the contact heading disappears from the details.
            await client.PostFormAsync($"/Applications/Edit/{id}", $"/Applications/Edit/{id}", ("Id", id.ToString()),
                ("Role", "Leitende Testerin"), ("Company", "Neu GmbH"), ("Status", "Rejected"), ("AppliedOn", "2026-12-05"),
                ("ContactName", " "), ("ContactEmail", ""), ("ContactPhone", ""));

            var details = await client.GetStringAsync($"/Applications/Details/{id}");
            Assert.Contains("Leitende Testerin", details);
            Assert.Contains("Neu GmbH", details);
            Assert.Contains("Abgelehnt", details);
            Assert.Contains("05.12.2026", details);
            Assert.DoesNotContain("Ansprechpartner", details);
            Assert.DoesNotContain("Olaf Alt", details);
        }

        [Fact]
        public async Task Delete_RemovesTheEntry()
        {
            var client = await _factory.RegisterAsync("Emil Ende", "emil@example.de");
            var id = await client.CreateApplicationAsync(("Role", "Koch"), ("Company", "Weg & Co"), ("Status", "Applied"),
                ("AppliedOn", "2026-12-01"), ("ContactName", "Kurt Weg"));

            // Delete is sent as a POST. Afterwards the list is empty and the details URL answers
            // 404.
            await client.PostFormAsync("/Applications", $"/Applications/Delete/{id}");

            Assert.Contains("Keine Bewerbungen gefunden.", await client.GetStringAsync("/Applications"));
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"/Applications/Details/{id}")).StatusCode);
        }

        [Fact]
        public async Task AnotherUsersEntry_Answers404()
        {
            // Two users are registered, and the second must not reach the first user's entry by
            // its id.
            var owner = await _factory.RegisterAsync("Frieda Frei", "frieda@example.de");
            var id = await owner.CreateApplicationAsync(("Role", "Geheim"), ("Company", "Privat AG"), ("Status", "Applied"),
                ("AppliedOn", "2026-12-01"));
            var other = await _factory.RegisterAsync("Gustav Gast", "gustav@example.de");

            // Every route answers 404, for GET and POST alike, which is the same answer a deleted
            // id gets.
            Assert.Equal(HttpStatusCode.NotFound, (await other.GetAsync($"/Applications/Details/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await other.GetAsync($"/Applications/Edit/{id}")).StatusCode);
            var edit = await other.PostFormAsync("/Applications/Create", $"/Applications/Edit/{id}", ("Id", id.ToString()),
                ("Role", "Übernommen"), ("Company", "Fremd"), ("Status", "Applied"), ("AppliedOn", "2026-12-01"));
            Assert.Equal(HttpStatusCode.NotFound, edit.StatusCode);
            var delete = await other.PostFormAsync("/Applications/Create", $"/Applications/Delete/{id}");
            Assert.Equal(HttpStatusCode.NotFound, delete.StatusCode);
            Assert.DoesNotContain("Privat AG", await other.GetStringAsync("/Applications"));
            // The owner still sees the original role, so the refused edit changed nothing.
            Assert.Contains("Geheim", await owner.GetStringAsync($"/Applications/Details/{id}"));
        }
    }
}
