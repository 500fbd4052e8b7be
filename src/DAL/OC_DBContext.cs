/*
 * Defines the Entity Framework Core context: the Identity tables for User plus sets for clips,
 * schedules, messages, medical tests, ratings, reviews, sessions and reports. OnModelCreating adds
 * the indexes and the session-report link.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using OnlineClinic.Entities;
using OnlineClinic.Entities.MedicalTest;
using TestQuestion = OnlineClinic.Entities.MedicalTest.TestQuestion;

namespace OnlineClinic.DAL
{
    public class OC_DBContext : IdentityDbContext<User>
    {
        public OC_DBContext(DbContextOptions<OC_DBContext> options) : base(options)
        {

        }

        public DbSet<User> Users { get; set; }
        public DbSet<AnonymousUser> AnonymousUsers { get; set; }
        public DbSet<Clip> Clips { get; set; }
        public DbSet<WeekSchedule> WeekSchedules { get; set; }
        public DbSet<DoctorSchedule> DoctorSchedules { get; set; }
        public DbSet<Message> Messages { get; set; }
        public DbSet<MedicalTest> MedicalTests { get; set; }
        public DbSet<TestRange> TestRanges { get; set; }
        public DbSet<TestQuestion> TestQuestions { get; set; }
        public DbSet<QuestionAnswer> QuestionAnswers { get; set; }
        public DbSet<UserAnswer> UserAnswers { get; set; }
        public DbSet<UserMedicalTest> UserResults { get; set; }
        public DbSet<ClipRate> ClipRates { get; set; }
        public DbSet<ClipReview> ClipReviews { get; set; }
        public DbSet<BookSession> BookSessions { get; set; }
        public DbSet<DoctorRate> doctorRates { get; set; }
        public DbSet<SessionReport> SessionReports { get; set; }


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Must run first so the Identity model exists; the user index calls below then
            // reconfigure it.
            base.OnModelCreating(modelBuilder);
            // Unique only among rows where IsDeleted is false, so a soft-deleted slot does not
            // block re-creating the same doctor, day, hour and minute; the filter text is raw SQL
            // sent as written.
            modelBuilder.Entity<WeekSchedule>().HasIndex(c => new
            {
                c.DoctorId,
                c.DayNumber,
                c.Hour,
                c.Minute,
                c.IsDeleted,

            })
                .HasFilter("\"IsDeleted\" = false")
                .IsUnique(true);

            modelBuilder.Entity<User>().HasIndex(c =>c.Email).IsUnique(true);
            // With Identity's user name indexes set non-unique, two users may share a user name,
            // while Email stays unique.
            modelBuilder.Entity<User>().HasIndex(c => c.UserName).IsUnique(false);
            modelBuilder.Entity<User>().HasIndex(c => c.NormalizedUserName).IsUnique(false);

            // One-to-one: SessionReport is the dependent side holding SessionId, so a session has
            // at most one report.
            modelBuilder.Entity<BookSession>()
                .HasOne(a => a.Report)
                .WithOne(b => b.Session)
            .HasForeignKey<SessionReport>(b => b.SessionId);


        }
    }
}
