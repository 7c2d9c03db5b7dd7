/*
 * Hosts the MQ's SignalR hubs: session info from AppConfig, the database updated once at startup,
 * then one route per hub.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using FenteDex.MQ.Api.Hubs;
using FenteDex.MQ.EFModel;

var builder = WebApplication.CreateBuilder(args);

var config = builder.Configuration.GetSection("AppConfig").Get<AppConfig>();

builder.Services.AddSingleton<ISessionInfo>(new SessionInfo(config));
// os hubs aguardam a resposta de outros clientes dentro dos próprios métodos
builder.Services.AddSignalR(o => o.MaximumParallelInvocationsPerClient = 10);

var app = builder.Build();

// The context lives only for UpdateDb and runs before any hub is mapped, so the update finishes
// before the first connection is served.
using (var db = new ModelDb(app.Services))
{
    db.UpdateDb(config);
}

app.MapHub<SystemHub>("/systemhub");
app.MapHub<UpdateHub>("/updatehub");
app.MapHub<SegurancaHub>("/segurancahub");
app.MapHub<DFeHub>("/dfehub");
// The route the Dashboard's HubListner connects to.
app.MapHub<DataTrackHub>("/datatrackhub");
app.MapHub<MessageHub>("/messagehub");
app.MapHub<MonitorHub>("/monitorhub");
app.MapHub<PortalClientesHub>("/portalclienteshub");
app.MapHub<PortalContadorHub>("/portalcontadorhub");

app.Run();
