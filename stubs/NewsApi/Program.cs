// Stand-in for the external APIs the services read, which can't be reached here: the news API
// (news-api.example /api/getnews), the news site (news.example /api/getNewsStock, /api/getNewsPerson, /rss/vi-mo),
// the news portal (news-portal.example /api/getNewsThuatNgu) and Google Custom Search (/customsearch/v1).
// It answers from its data file news.json, filtering by type, code or keyword and paging as each path implies.
// Start: dotnet run --project stubs/NewsApi --urls http://127.0.0.1:<port>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System.Text.Json;

NewsApiStandIn.Build(args).Run();

public class NewsItem
{
    public string title { get; set; }
    public string thumbnail { get; set; }
    public string url { get; set; }
    public DateTime time { get; set; }
    public string shortContent { get; set; }
    public string category { get; set; }
    public int type { get; set; }
    public List<string> codes { get; set; } = new List<string>();
}

public static class NewsApiStandIn
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var news = JsonSerializer.Deserialize<List<NewsItem>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "news.json")))
            .OrderByDescending(x => x.time).ToList();

        app.MapGet("/api/getnews/{type:int}/{pageSize:int}/{stamp}", (int type, int pageSize) =>
            Answer(news.Where(x => x.type == type).Take(pageSize)));
        app.MapGet("/api/getnews/{type:int}/{code}/{pageSize:int}/{stamp}", (int type, string code, int pageSize) =>
            Answer(news.Where(x => x.type == type && HasCode(x, code)).Take(pageSize)));
        app.MapGet("/api/getNewsStock/{code}/{limit:int}/{page:int}", (string code, int limit, int page) =>
            Answer(Page(news.Where(x => HasCode(x, code)), limit, page)));
        app.MapGet("/api/getNewsPerson/{limit:int}/{page:int}", (int limit, int page, string q) =>
            Answer(Page(news.Where(x => HasWord(x, q)), limit, page)));
        app.MapGet("/api/getNewsThuatNgu/{limit:int}/{page:int}", (int limit, int page, string q) =>
            Answer(Page(news.Where(x => HasWord(x, q)), limit, page)));
        // Unlike Google Custom Search, which requires key and cx and pages with start, this stub
        // ignores every parameter except q. It always returns at most the first ten matches. It
        // strips quotes from q and matches it as one case-insensitive substring of the title or
        // short content.
        app.MapGet("/customsearch/v1", (string q) => Results.Text(JsonSerializer.Serialize(new
        {
            items = news.Where(x => HasWord(x, q?.Trim('"'))).Take(10).Select(x => new Dictionary<string, object>
            {
                ["title"] = x.title,
                ["link"] = x.url,
                ["snippet"] = x.shortContent,
                ["pagemap"] = new Dictionary<string, object>
                {
                    ["cse_thumbnail"] = new[] { new { src = x.thumbnail, width = "225", height = "150" } },
                    ["metatags"] = new[] { new Dictionary<string, string> { ["og:title"] = x.title, ["og:description"] = x.shortContent } },
                    ["cse_image"] = new[] { new { src = x.thumbnail } }
                }
            })
        }), "application/json"));
        app.MapGet("/rss/vi-mo", () =>
        {
            var rss = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>Vĩ mô</title><link>/rss/vi-mo</link><description>Tin vĩ mô</description>");
            foreach (var x in news.Where(x => x.category == "Vĩ mô"))
            {
                rss.Append($"<item><title>{SecurityElement.Escape(x.title)}</title><link>{SecurityElement.Escape(x.url)}</link>"
                    + $"<description>{SecurityElement.Escape($"<img src=\"{x.thumbnail}\" />{x.shortContent}")}</description>"
                    + $"<pubDate>{x.time.ToString("R", CultureInfo.InvariantCulture)}</pubDate></item>");
            }
            return Results.Text(rss.Append("</channel></rss>").ToString(), "application/rss+xml");
        });
        return app;
    }

    private static bool HasCode(NewsItem item, string code)
    {
        return item.codes.Contains(code, StringComparer.OrdinalIgnoreCase);
    }

    private static bool HasWord(NewsItem item, string word)
    {
        return !string.IsNullOrEmpty(word) && (item.title + " " + item.shortContent).Contains(word, StringComparison.CurrentCultureIgnoreCase);
    }

    private static IEnumerable<NewsItem> Page(IEnumerable<NewsItem> items, int limit, int page)
    {
        return items.Skip(Math.Max(page - 1, 0) * limit).Take(limit);
    }

    private static IResult Answer(IEnumerable<NewsItem> items)
    {
        return Results.Text(JsonSerializer.Serialize(new
        {
            status = 200,
            description = items.Select(x => new
            {
                x.title,
                x.thumbnail,
                x.url,
                time = x.time.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                x.shortContent,
                x.category
            })
        }), "application/json");
    }
}
