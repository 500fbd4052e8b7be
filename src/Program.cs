/*
 * Composes the web application: Serilog logging, the PostgreSQL database context, Identity user
 * storage, JWT bearer authentication and the scoped services. The legacy timestamp switch is set
 * first, before any database use. Configuration sections bind to SettingsHelper and MailSettings,
 * and a single SecurityJwtHelper both signs tokens and supplies the bearer handler's validation
 * key. Before serving, the schema is created if missing; requests then pass exception handling,
 * request logging, static files, authentication and authorization before reaching the controllers.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;
using NewspaperEngine.Enrichers;
using OnlineClinic.DAL;
using OnlineClinic.DMAL;
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Middlewares;
using OnlineClinic.Services;
using Serilog;

// The code stores local and unspecified DateTime values.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);

builder.Host.UseSerilog((context, configuration) => configuration
    .ReadFrom.Configuration(context.Configuration)
    .Enrich.With(new MaskPropertiesEnricher(), new RemoveUnwantedPropertiesEnricher()));

builder.Services.AddDbContext<OC_DBContext>(options =>
    options.UseNpgsql(builder.Configuration.GetConnectionString("DefaultConnection")));

// Names are display names: any letters, shared by several accounts; the e-mail is unique in the database.
builder.Services.AddIdentityCore<User>(options => options.User.AllowedUserNameCharacters = "")
    .AddEntityFrameworkStores<OC_DBContext>();
// Removing every registered IUserValidator means Identity checks neither name characters nor
// duplicate names or e-mails on create or update; the empty AllowedUserNameCharacters likewise
// allows any character.
builder.Services.RemoveAll<IUserValidator<User>>();

// SecurityJwtHelper reads Secret from the AppSettings section bound here; as a singleton it takes
// the options value once, when first resolved.
builder.Services.Configure<SettingsHelper>(builder.Configuration.GetSection("AppSettings"));
builder.Services.Configure<MailSettings>(builder.Configuration.GetSection("MailSettings"));
builder.Services.AddSingleton<SecurityJwtHelper>();
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<HttpRequestHelper>();

builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
// The bearer options are built on first use, resolving the helper from the container, so
// validation uses the same key that signs tokens. Issuer and audience checks are off because
// GenerateAccessToken sets neither; expiry is still checked by default.
builder.Services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
    .Configure<SecurityJwtHelper>((options, jwt) => options.TokenValidationParameters = new TokenValidationParameters
    {
        IssuerSigningKey = jwt.SigningKey,
        ValidateIssuer = false,
        ValidateAudience = false
    });

// This open generic registration maps each IGenericRepository of X to GenericRepository of X. It
// is scoped like the context, so all repositories in one request share one change tracker.
builder.Services.AddScoped(typeof(IGenericRepository<>), typeof(GenericRepository<>));
builder.Services.AddScoped<IMailService, MailService>();
builder.Services.AddScoped<IUserService, UserService>();
builder.Services.AddScoped<IAnonymousUserService, AnonymousUserService>();
builder.Services.AddScoped<IBookSessionService, BookSessionService>();
builder.Services.AddScoped<IDoctorRateService, DoctorRateService>();
builder.Services.AddScoped<IWeekScheduleService, WeekScheduleService>();
builder.Services.AddScoped<IDoctorScheduleService, DoctorScheduleService>();
builder.Services.AddScoped<IMedicalTestService, MedicalTestService>();
builder.Services.AddScoped<ITestQuestionService, TestQuestionService>();
builder.Services.AddScoped<IUserTestService, UserTestService>();
builder.Services.AddScoped<IClipService, ClipService>();
builder.Services.AddScoped<IClipRateService, ClipRateService>();
builder.Services.AddScoped<IClipReviewService, ClipReviewService>();
builder.Services.AddScoped<IMessageService, MessageService>();
builder.Services.AddHostedService<BackgroundJobsService>();

builder.Services.AddControllers();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the schema only when the database does not exist and applies no
    // migrations; it runs once, before the app starts serving.
    scope.ServiceProvider.GetRequiredService<OC_DBContext>().Database.EnsureCreated();
}

// The exception middleware comes first so it wraps every later stage. Static files are served
// before authentication, and authentication must precede authorization so the user is known when
// authorization runs.
app.UseMiddleware<GlobalExceptionHandelingMeddleware>();
app.UseSerilogRequestLogging();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();

public partial class Program { }
