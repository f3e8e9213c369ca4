// Stands in for the portal web API the app calls through Helpers/HttpService.cs: HTTPS on localhost
// with the development certificate, data seeded from portal-data.json (or --data FILE), state in memory.
using PortalServer;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var portal = new Portal(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "portal-data.json"));
// --tokenLifetimeSeconds N overrides the data file's token lifetime (e.g. for session expiry tests).
if (builder.Configuration["tokenLifetimeSeconds"] is string lifetime) portal.Data["tokenLifetimeSeconds"] = int.Parse(lifetime);

// One request at a time: the state is plain JSON in memory.
var gate = new SemaphoreSlim(1);
app.Use(async (c, next) =>
{
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

// Private endpoints need a bearer token issued at sign-in that has not expired.
var priv = app.MapGroup("").AddEndpointFilter(async (ctx, next) =>
    portal.Session(ctx.HttpContext) == null ? portal.Error(401, "unauthorized") : await next(ctx));

Auth.Map(app, priv, portal);
PublicInfo.Map(app, portal);
Records.Map(priv, portal);
Appointments.Map(priv, portal);
EVisits.Map(priv, portal);

app.Run();
