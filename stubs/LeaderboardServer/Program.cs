// A plain stand-in for the game's leaderboard server (the game's own server is not rebuilt here).
// It keeps scores in memory for as long as it runs and answers the game's list/add requests.
// Start it with:  dotnet run --project stubs/LeaderboardServer -- --urls http://127.0.0.1:5080
// Reach it by running the game with:  http_proxy=http://127.0.0.1:5080
using System.Security.Cryptography;
using System.Text;

public static class LeaderboardServer
{
    const string Salt = "YOUR_SCORE_AUTH_SALT";

    record Entry(string Name, int Score, int Id);

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Configuration["AllowedHosts"] = "*";
        var app = builder.Build();
        var scores = new List<Entry>(); // highest first; equal scores keep the older entry first
        var nextId = 1;
        app.Run(async context =>
        {
            var query = context.Request.Query;
            string? body;
            lock (scores)
            {
                body = (string?)query["action"] switch
                {
                    "list" => List(scores, query),
                    "add" => Add(scores, query, ref nextId),
                    _ => null,
                };
            }
            if (body == null)
            {
                context.Response.StatusCode = (string?)query["action"] == "add" ? 403 : 400;
                return;
            }
            context.Response.ContentType = "text/xml";
            await context.Response.WriteAsync(body);
        });
        return app;
    }

    static string List(List<Entry> scores, IQueryCollection query)
    {
        var perPage = IntOr(query["perpage"], 10, 1);
        var page = IntOr(query["page"], 0, 0);
        var xml = new StringBuilder("<leaderboard>\n");
        var start = (long)page * perPage;
        var end = Math.Min(scores.Count, start + perPage);
        Header(xml, (int)Math.Max(0, end - start), scores.Count, perPage);
        for (var i = start; i < end; i++)
            Row(xml, scores, (int)i);
        return xml.Append("</leaderboard>\n").ToString();
    }

    static string? Add(List<Entry> scores, IQueryCollection query, ref int nextId)
    {
        string name = query["name"].ToString(), score = query["score"].ToString();
        if (name.Length == 0 || !int.TryParse(score, out var value) || query["auth"] != Sha1("add" + name + score + Salt))
            return null;
        var index = scores.Count(e => e.Score >= value);
        var entry = new Entry(name, value, nextId++);
        scores.Insert(index, entry);
        var range = IntOr(query["range"], 5, 0);
        var xml = new StringBuilder("<leaderboard>\n");
        xml.Append($"<this><score_id>{entry.Id}</score_id><rank>{index + 1}</rank></this>\n");
        long from = Math.Max(0, index - range), to = Math.Min(scores.Count - 1L, (long)index + range);
        Header(xml, (int)(to - from + 1), scores.Count, 10);
        for (var i = from; i <= to; i++)
            Row(xml, scores, (int)i);
        return xml.Append("</leaderboard>\n").ToString();
    }

    // count is the number of entries in this answer (0 past the last page), pages counts them all.
    static void Header(StringBuilder xml, int count, int total, int perPage) =>
        xml.Append($"<count>{count}</count>\n<pages>{(total + perPage - 1L) / perPage}</pages>\n");

    static void Row(StringBuilder xml, List<Entry> scores, int i) =>
        xml.Append($"<entry><rank>{i + 1}</rank><name>{Escape(scores[i].Name)}</name>")
           .Append($"<score>{scores[i].Score}</score><score_id>{scores[i].Id}</score_id></entry>\n");

    static int IntOr(string? text, int fallback, int min) =>
        int.TryParse(text, out var value) && value >= min ? value : fallback;

    static string Escape(string text) => text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");

    static string Sha1(string text) => Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
}
