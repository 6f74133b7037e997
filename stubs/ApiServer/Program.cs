// Stand-in for the utility's mobile API server: answers the api/ calls the app's mediators make,
// computing every answer from seed.json and from what was sent (tokens, outage reports and push
// registrations are kept in memory). A missing or unknown X-ZUMO-AUTH token gives 401.
// Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:PORT
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
var seedOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), seedOptions);
var tokens = new ConcurrentDictionary<string, Customer>();
var registrations = new ConcurrentDictionary<string, DeviceRegistration>();

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

Customer Caller(HttpContext context) =>
    tokens.TryGetValue(context.Request.Headers["X-ZUMO-AUTH"].ToString(), out var customer) ? customer : null;

// The caller's location with that account number, or the error to answer with.
IResult Located(HttpContext context, string accountNumber, Func<Customer, Location, IResult> answer)
{
    var customer = Caller(context);
    if (customer == null) return Results.Unauthorized();
    var location = customer.Locations.FirstOrDefault(x => x.AccountNumber == accountNumber);
    return location == null ? Results.NotFound() : answer(customer, location);
}

string BaseUrl(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}/";

app.MapPost("/api/Auth", (Credentials credentials) =>
{
    var customer = seed.Customers.FirstOrDefault(x => x.AccountNumber == credentials.AccountNumber && x.SsnLast4 == credentials.SsnLast4);
    if (customer == null) return Results.Unauthorized();
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = customer;
    return Results.Ok(new { Token = token, User = customer.ToUser() });
});

app.MapGet("/api/user", (HttpContext context) =>
    Caller(context) is Customer customer ? Results.Ok(customer.ToUser()) : Results.Unauthorized());

app.MapGet("/api/BillDetail", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) => Results.Ok(location.ToBillDetail())));

app.MapGet("/api/OneTimePaymentValues", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) => Results.Ok(new
    {
        AccountNumber = location.AccountNumber,
        Last4Ssn = customer.SsnLast4,
        MobileFlag = "Y",
        EvratoId = customer.PaymentId
    })));

app.MapGet("/api/CurrentBillUrl", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) => Results.Ok($"{BaseUrl(context)}statements/{accountNumber}/current")));

app.MapGet("/api/BillHistoryUrl", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) => Results.Ok($"{BaseUrl(context)}statements/{accountNumber}/history")));

app.MapGet("/api/OutageStatus", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) => Results.Ok(location.Status)));

app.MapPost("/api/Outage", (HttpContext context, string accountNumber) =>
    Located(context, accountNumber, (customer, location) =>
    {
        if (!location.Electric) return Results.Ok(false);
        location.OutageStatus = OutageStatus.HasOutage;
        Console.WriteLine($"outage reported: {location.AccountNumber} {location.Address}");
        return Results.Ok(true);
    }));

app.MapPost("/api/NotificationRegistration", (HttpContext context) =>
{
    if (Caller(context) == null) return Results.Unauthorized();
    var id = Guid.NewGuid().ToString("N");
    registrations[id] = null;
    Console.WriteLine($"registration id issued: {id}");
    return Results.Ok(id);
});

app.MapPut("/api/NotificationRegistration/{id}", (HttpContext context, string id, DeviceRegistration registration) =>
{
    if (Caller(context) == null) return Results.Unauthorized();
    if (!registrations.ContainsKey(id)) return Results.StatusCode((int)HttpStatusCode.Gone);
    registrations[id] = registration;
    Console.WriteLine($"registration {id}: platform {registration.Platform} handle {registration.Handle}");
    return Results.Ok();
});

app.MapPost("/api/Logout", (HttpContext context) =>
    tokens.TryRemove(context.Request.Headers["X-ZUMO-AUTH"].ToString(), out _) ? Results.Ok() : Results.Unauthorized());

// The statement pages the bill URLs point at.
app.MapGet("/statements/{accountNumber}/{kind}", (string accountNumber, string kind) =>
{
    var location = seed.Customers.SelectMany(x => x.Locations).FirstOrDefault(x => x.AccountNumber == accountNumber);
    if (location == null || (kind != "current" && kind != "history")) return Results.NotFound();
    var rows = kind == "current"
        ? new[] { (location.DueDate, location.Balance) }
        : location.PastStatements.Select(x => (x.Date, x.Amount)).ToArray();
    var body = string.Concat(rows.Select(x => $"<tr><td>{x.Item1:MMM d, yyyy}</td><td>{x.Item2:C}</td></tr>"));
    return Results.Content($"<html><body><h1>{(kind == "current" ? "Current Bill" : "Bill History")}</h1>" +
        $"<p>{WebUtility.HtmlEncode(location.Address)} - account {location.AccountNumber}</p><table>{body}</table></body></html>", "text/html");
});

app.Run();

enum OutageStatus { Unknown = 1, NotElectric = 2, HasOutage = 3, NoOutage = 4 }

record Credentials(string AccountNumber, string SsnLast4);

record DeviceRegistration(int Platform, string Handle);

record Statement(DateTime Date, decimal Amount);

class Seed
{
    public List<Customer> Customers { get; set; }
}

class Customer
{
    public string AccountNumber { get; set; }
    public string SsnLast4 { get; set; }
    public string Name { get; set; }
    public string PaymentId { get; set; }
    public List<Location> Locations { get; set; }

    public object ToUser() => new
    {
        AccountNumber,
        Name,
        Locations = Locations.Select(x => new { x.AccountNumber, x.Address, BillDetail = x.ToBillDetail(), OutageStatus = x.Status })
    };
}

class Location
{
    public string AccountNumber { get; set; }
    public string Address { get; set; }
    public decimal Balance { get; set; }
    public DateTime DueDate { get; set; }
    public bool Electric { get; set; }
    public OutageStatus OutageStatus { get; set; }
    public List<Statement> PastStatements { get; set; }

    public OutageStatus Status => Electric ? OutageStatus : OutageStatus.NotElectric;

    public object ToBillDetail() => new { DueDate, TotalBalance = Balance };
}
