// Stand-in for the app's server and the business-card OCR service, which can't be had here.
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

namespace Backend;

class NoLifetime : IHostLifetime
{
    public Task WaitForStartAsync(CancellationToken c) => Task.CompletedTask;
    public Task StopAsync(CancellationToken c) => Task.CompletedTask;
}

public static class Server
{
    static readonly object Gate = new object();
    static readonly Dictionary<int, int> Likes = new();
    static readonly HashSet<int> Liked = new();
    static readonly Dictionary<int, int> Comments = new();

    public static void Main(string[] args)
    {
        Console.WriteLine(Start(args.Length > 0 ? int.Parse(args[0]) : 5080));
        Thread.Sleep(Timeout.Infinite);
    }

    // Starts in the background and returns the bound base URL.
    public static string Start(int port = 0)
    {
        var dir = AppContext.BaseDirectory;
        var www = Path.Combine(dir, "www");
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dir });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        // Leave Ctrl+C / SIGTERM to the process (the default lifetime swallows them).
        builder.Services.AddSingleton<IHostLifetime, NoLifetime>();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var app = builder.Build();

        // Kestrel maps absolute-form (proxy) targets to their path, whatever the host.
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(www),
            ServeUnknownFileTypes = true,
            DefaultContentType = "application/octet-stream"
        });
        app.MapGet("/api/like", (HttpRequest q) => Like(q));
        app.MapMethods("/api/comments", new[] { "GET", "POST" }, (HttpRequest q) => Comment(q));
        app.MapPost("/ocr/businesscard", (HttpRequest q) => Ocr(q, www));

        app.StartAsync().Wait();
        return app.Urls.First();
    }

    static IResult Bad(string text)
    {
        return Results.Text(text, statusCode: 400);
    }

    static IResult Like(HttpRequest q)
    {
        if (!int.TryParse(q.Query["ppId"], out var id) || !int.TryParse(q.Query["opType"], out var op) || op < 0 || op > 2)
        {
            return Bad("bad ppId or opType");
        }
        lock (Gate)
        {
            var total = Likes.TryGetValue(id, out var n) ? n : 8;
            if (op == 1 && Liked.Add(id))
            {
                total++;
            }
            else if (op == 2 && Liked.Remove(id))
            {
                total--;
            }
            Likes[id] = total;
            return Results.Json(new { code = 0, body = new { total, thumbsUp = Liked.Contains(id) } });
        }
    }

    static IResult Comment(HttpRequest q)
    {
        if (!int.TryParse(q.Query["ppId"], out var id))
        {
            return Bad("bad ppId");
        }
        lock (Gate)
        {
            Comments.TryGetValue(id, out var n);
            if (HttpMethods.IsPost(q.Method))
            {
                Comments[id] = ++n;
            }
            return Results.Json(new { code = 0, body = new { countRecord = n } });
        }
    }

    static async Task<IResult> Ocr(HttpRequest q, string www)
    {
        const string pre = "data:image/jpg;base64,";
        var ord = StringComparison.Ordinal;
        string auth = q.Headers.Authorization;
        if (auth == null || !auth.StartsWith("APPCODE ", ord) || auth[8..].Trim() == "")
        {
            return Bad("bad Authorization");
        }
        try
        {
            using var doc = await JsonDocument.ParseAsync(q.Body);
            var v = doc.RootElement.GetProperty("inputs")[0].GetProperty("image").GetProperty("dataValue").GetString();
            if (v == null || !v.StartsWith(pre, ord) || Convert.FromBase64String(v[pre.Length..]).Length == 0)
            {
                return Bad("bad dataValue");
            }
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is IndexOutOfRangeException
            || e is KeyNotFoundException || e is FormatException)
        {
            return Bad("bad body: " + e.GetType().Name);
        }
        var card = File.ReadAllText(Path.Combine(www, "ocr", "card.json")).Trim();
        var value = new { dataType = 50, dataValue = card };
        return Results.Json(new { outputs = new[] { new { outputLabel = "ocr_business_card", outputMulti = new { }, outputValue = value } } });
    }
}
