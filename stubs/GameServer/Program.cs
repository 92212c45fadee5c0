// Stand-in for the game's server: answers the PHP endpoints of src/ServerManager.cs (reached through http_proxy), checks no hash.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class GameServerHost
{
	public class Player
	{
		public int Id { get; set; }
		public string Name { get; set; } = "";
		public string Email { get; set; } = "";
		public int Goldbars { get; set; }
		public int CurrentStage { get; set; }
		public bool Liked { get; set; }
		public bool Rated { get; set; }
		public bool Purchased { get; set; }
		public string Powerups { get; set; } = "";
		// Score blocks by field name, e.g. "scores_1to25" -> "s,s,...".
		public Dictionary<string, string> Scores { get; set; } = new Dictionary<string, string>();
	}

	const string DateFormat = "yyyy-MM-dd HH:mm:ss";

	public static void Main(string[] args)
	{
		string url = "http://127.0.0.1:5080";
		string dataPath = Path.Combine(AppContext.BaseDirectory, "gameserver-data.json");
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--urls") url = args[i + 1];
			if (args[i] == "--data") dataPath = args[i + 1];
		}
		WebApplication app = Start(url, dataPath);
		Console.WriteLine("Game server stand-in on " + string.Join(", ", app.Urls) + ", data in " + Path.GetFullPath(dataPath));
		app.WaitForShutdown();
	}

	// Starts the server on url (e.g. "http://127.0.0.1:0" for a free port; see app.Urls) with its state in dataPath.
	public static WebApplication Start(string url, string dataPath)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.WebHost.UseUrls(url);
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		WebApplication app = builder.Build();

		JsonSerializerOptions json = new JsonSerializerOptions { WriteIndented = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
		Dictionary<string, Player> players = File.Exists(dataPath)
			? JsonSerializer.Deserialize<Dictionary<string, Player>>(File.ReadAllText(dataPath), json)
			: new Dictionary<string, Player>();
		object gate = new object();

		// The request line may be in proxy form (absolute URL); only the path counts, whatever the host.
		app.Run(async ctx => {
			string name = ctx.Request.Path.Value ?? "";
			if (!name.StartsWith("/server_cwq/") || !name.EndsWith(".php")) {
				ctx.Response.StatusCode = 404;
				return;
			}
			name = name.Substring(12, name.Length - 16);
			IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
			string answer;
			lock (gate) {
				answer = Answer(name, form, players);
				if (answer == null) {
					ctx.Response.StatusCode = 404;
					return;
				}
				if (ctx.Request.Method == "POST" && !name.StartsWith("Get"))
					File.WriteAllText(dataPath, JsonSerializer.Serialize(players, json));
			}
			await ctx.Response.WriteAsync(answer);
		});
		app.Start();
		return app;
	}

	static string Answer(string endpoint, IFormCollection form, Dictionary<string, Player> players)
	{
		DateTime now = DateTime.Now;
		string uid = form["fb_uid"];
		Player p;
		players.TryGetValue(uid ?? "", out p);

		switch (endpoint) {
		case "GetServerTime":
			return now.ToString(DateFormat, CultureInfo.InvariantCulture);

		case "GetStoreInfo": {
			// One offer per day, derived from the day number: offer|powerupOffer|id,pack,discount/id,pack,discount|start|hours|now
			int day = (int)(now.Date - new DateTime(2000, 1, 1)).TotalDays;
			return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2},{3},{4}/{5},{6},{7}|{8}|{9}|{10}",
				day % 9, day % 4,
				day % 4, day % 3, 10 + 10 * (day % 4),
				(day + 1) % 4, (day + 1) % 3, 10 + 10 * ((day + 1) % 4),
				now.Date.ToString(DateFormat, CultureInfo.InvariantCulture), 24, now.ToString(DateFormat, CultureInfo.InvariantCulture));
		}

		case "GetPlayerDataV2": {
			// id|powerups|goldbars|currentStage|rated|liked|purchased|scores_1to25|scores_26to50|scores_51to75...; "" = unknown player
			if (p == null) return "";
			List<string> fields = new List<string> { p.Id.ToString(), p.Powerups, p.Goldbars.ToString(), p.CurrentStage.ToString(),
				p.Rated ? "1" : "0", p.Liked ? "1" : "0", p.Purchased ? "1" : "0" };
			for (int i = 0; i < Math.Max(3, (p.CurrentStage + 24) / 25); i++) {
				string block;
				p.Scores.TryGetValue(string.Format("scores_{0}to{1}", 1 + i * 25, 25 + i * 25), out block);
				fields.Add(block ?? "");
			}
			return string.Join("|", fields);
		}

		case "SetPlayerDataV2":
			if (p == null) {
				p = new Player { Id = players.Count == 0 ? 1 : players.Values.Max(x => x.Id) + 1 };
				players[uid] = p;
			}
			p.Name = form["name"];
			p.Email = form["email"];
			p.Goldbars = int.Parse(form["goldbars"]);
			p.CurrentStage = int.Parse(form["current_stage"]);
			p.Liked = form["liked"] == "1";
			p.Rated = form["rated"] == "1";
			p.Purchased = form["purchased"] == "1";
			p.Powerups = form["powerups"];
			foreach (string key in form.Keys.Where(k => k.StartsWith("scores_")))
				p.Scores[key] = form[key];
			return "1";

		case "GetFriendsCurrentStage":
		case "GetFriendsScores": {
			// "fbid,stage/fbid,stage" or "fbid:s,s,.../fbid:..." (requested blocks, empty ones skipped), registered friends only
			List<string> entries = new List<string>();
			foreach (string id in ((string)form["friends_fb_uids"] ?? "").Split(',')) {
				Player f;
				if (!players.TryGetValue(id, out f)) continue;
				if (endpoint == "GetFriendsCurrentStage") {
					entries.Add(id + "," + f.CurrentStage);
				} else {
					string[] blocks = ((string)form["fields"] ?? "").Split(',')
						.Select(k => f.Scores.ContainsKey(k) ? f.Scores[k] : "").Where(s => s != "").ToArray();
					entries.Add(id + ":" + string.Join(",", blocks));
				}
			}
			return string.Join("/", entries);
		}
		}

		bool known = endpoint == "SetCurrentStage" || endpoint == "SetStageScoreV2" || endpoint == "UpdateScoresV2" || endpoint == "SyncGoldbars"
			|| endpoint == "SyncPowerups" || endpoint == "SyncPowerupsAndGoldbars" || endpoint == "PurchaseGoldbars" || endpoint == "SyncGoldbarsAndLike";
		if (!known) return null;
		// Updates answer "1", or "0" for a player the server does not have.
		if (p == null) return "0";

		if (form.ContainsKey("current_stage")) p.CurrentStage = int.Parse(form["current_stage"]);
		if (form.ContainsKey("goldbars")) p.Goldbars = int.Parse(form["goldbars"]);
		if (form.ContainsKey("powerups")) p.Powerups = form["powerups"];
		if (endpoint == "SetStageScoreV2") p.Scores[form["score_field"]] = form["scores"];
		if (endpoint == "UpdateScoresV2") {
			string[] keys = ((string)form["score_fields"]).Split('/');
			string[] values = ((string)form["scores"]).Split('/');
			for (int i = 0; i < keys.Length; i++) p.Scores[keys[i]] = values[i];
		}
		if (endpoint == "PurchaseGoldbars") p.Purchased = true;
		if (endpoint == "SyncGoldbarsAndLike") p.Liked = true;
		return "1";
	}
}
