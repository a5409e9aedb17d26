using LEA.Models;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace LEA.Data
{
    /// <summary>
    /// Holds the Identity tables for ApplicationUser and the users' applications with their
    /// contacts.
    /// </summary>
    public class AppDbContext : IdentityDbContext<ApplicationUser>
    {
        public AppDbContext(DbContextOptions<AppDbContext> options)
            : base(options)
        {
        }

        public DbSet<Application> Applications => Set<Application>();

        public DbSet<Contact> Contacts => Set<Contact>();

        /// <summary>
        /// A contact is the optional one-to-one child of its application through ApplicationId;
        /// deleting the application deletes its contact.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            builder.Entity<Application>()
                .HasOne(a => a.Contact)
                .WithOne(c => c.Application)
                .HasForeignKey<Contact>(c => c.ApplicationId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
