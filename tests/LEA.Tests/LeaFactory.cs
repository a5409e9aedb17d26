using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;

namespace LEA.Tests
{
    /// <summary>
    /// Starts the real app on a temporary SQLite file, deleted when the factory is disposed.
    /// </summary>
    public class LeaFactory : WebApplicationFactory<Program>
    {
        private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"lea-tests-{Guid.NewGuid():N}.db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_databasePath}");
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            SqliteConnection.ClearAllPools();
            File.Delete(_databasePath);
        }

        /// <summary>
        /// A client of a newly registered user, signed in by the registration.
        /// </summary>
        public async Task<HttpClient> RegisterAsync(string fullName, string email, string password = "Geheim1!")
        {
            var client = CreateClient();
            var response = await client.PostFormAsync("/Account/Register", "/Account/Register",
                ("FullName", fullName), ("Email", email), ("Password", password), ("ConfirmPassword", password));
            response.EnsureSuccessStatusCode();
            return client;
        }
    }

    public static class HttpClientExtensions
    {
        /// <summary>
        /// Reads the anti-forgery token from the form on formUrl and posts the fields with it.
        /// </summary>
        public static async Task<HttpResponseMessage> PostFormAsync(this HttpClient client, string formUrl, string postUrl, params (string Name, string Value)[] fields)
        {
            var form = await client.GetStringAsync(formUrl);
            var token = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var values = fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))
                .Append(new KeyValuePair<string, string>("__RequestVerificationToken", token));
            return await client.PostAsync(postUrl, new FormUrlEncodedContent(values));
        }

        /// <summary>
        /// Adds an application through the form and returns its id, the newest in the list.
        /// </summary>
        public static async Task<int> CreateApplicationAsync(this HttpClient client, params (string Name, string Value)[] fields)
        {
            var response = await client.PostFormAsync("/Applications/Create", "/Applications/Create", fields);
            var list = await response.Content.ReadAsStringAsync();
            return int.Parse(Regex.Match(list, "/Applications/Details/(\\d+)").Groups[1].Value);
        }
    }
}
