/*
 * Starts the Dashboard as subscriber: session info from the AppConfig section, Hangfire with
 * in-memory storage and jobs built from the container, then an ImReady job queued once the app is
 * built.
 */
using FenteDex.DashBoard.Api.Repository.Services;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Hangfire;
using FenteDex.Library.Interfaces;
using Hangfire;

var builder = WebApplication.CreateBuilder(args);

var config = builder.Configuration.GetSection("AppConfig").Get<AppConfig>();

builder.Services.AddSingleton<ISessionInfo>(new SessionInfo(config));
builder.Services.AddTransient<SubscriberServices>();
builder.Services.AddHangfire((provider, hangfire) => hangfire
    .UseInMemoryStorage()
    .UseActivator(new DIActivator(provider)));
builder.Services.AddHangfireServer();

var app = builder.Build();

// Set before the job is queued and the app runs, because the HubListner constructor reads the
// session through this locator.
DefaultServiceLocator.Current = new DefaultServiceLocator(app.Services);

// avisa o publicador que o assinante está pronto
app.Services.GetRequiredService<IBackgroundJobClient>().Enqueue<SubscriberServices>(s => s.ImReady(null));

app.Run();
