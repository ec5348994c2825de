// Stand-in of the Quavirel web API, which cannot be had here: a small HTTP server on localhost that answers
// the app's encrypted calls (GET ?q=Encrypt(query, MenuEngine.KEY)) from its data file, recipes.json,
// and serves every image as one blank PNG.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class RecipeServer : IDisposable
{
	const int PageSize = 10;

	readonly HttpListener listener = new HttpListener();
	readonly JsonNode data;
	readonly byte[] blankImage;
	readonly Dictionary<string, List<string>> favorites = new Dictionary<string, List<string>>();

	public readonly string Url;
	public readonly List<string> Calls = new List<string>();

	public RecipeServer(int port)
	{
		data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "recipes.json")));
		blankImage = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
		Url = "http://localhost:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public static void Main(string[] args)
	{
		int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 5080;
		RecipeServer server = new RecipeServer(port);
		Console.WriteLine("RecipeServer (stand-in of the web API) listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Dispose()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Answer(context));
		}
	}

	void Answer(HttpListenerContext context)
	{
		int status = 200;
		byte[] body;
		string contentType = "application/json";
		try
		{
			if (context.Request.Url.AbsolutePath.StartsWith("/images/"))
			{
				body = blankImage;
				contentType = "image/png";
			}
			else
			{
				string imageBase = "http://" + context.Request.Url.Authority + "/images/";
				JsonNode answer;
				NameValueCollection query = Decrypt(context.Request.QueryString["q"]);
				lock (favorites)
				{
					Calls.Add(query.ToString());
					answer = Call(query, imageBase, out status);
				}
				body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException)
		{
			status = 400;
			body = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = e.Message }.ToJsonString());
		}
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// The inverse of MenuEngine.Encrypt: Base64, then the key's bytes XOR-ed in turn.
	static NameValueCollection Decrypt(string q)
	{
		if (string.IsNullOrEmpty(q))
			throw new FormatException("missing q");
		byte[] bytes = Convert.FromBase64String(q);
		byte[] key = Encoding.UTF8.GetBytes(MenuEngine.KEY);
		for (int i = 0; i < bytes.Length; i++)
			bytes[i] ^= key[i % key.Length];
		return HttpUtility.ParseQueryString(new UTF8Encoding(false, true).GetString(bytes));
	}

	IEnumerable<JsonNode> Recipes
	{
		get { return data["recipes"].AsArray(); }
	}

	JsonNode Find(string list, string id)
	{
		return data[list].AsArray().FirstOrDefault(n => (string)n["id"] == id);
	}

	JsonNode Call(NameValueCollection query, string imageBase, out int status)
	{
		status = 200;
		string function = query["function"], id = query["id"];
		List<string> deviceFavorites;
		if (!favorites.TryGetValue(query["device_id"] ?? string.Empty, out deviceFavorites))
			favorites[query["device_id"] ?? string.Empty] = deviceFavorites = new List<string>();

		switch (function)
		{
			case "recommendation":
				return Page(Recipes.OrderByDescending(r => (double)r["rating"]), query, imageBase);
			case "search":
				string text = query["text"] ?? string.Empty;
				return Page(Recipes.Where(r => ((string)r["title"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0), query, imageBase);
			case "author_recipes":
				return Page(Recipes.Where(r => (string)r["author_id"] == query["author_id"]), query, imageBase);
			case "category_recipes":
				return Page(Recipes.Where(r => (string)r["category_id"] == query["category_id"]), query, imageBase);
			case "favorites_list":
				return Page(deviceFavorites.Select(f => Find("recipes", f)), query, imageBase);
			case "recipe":
				JsonNode recipe = Find("recipes", id);
				if (recipe == null)
					break;
				return Details(recipe, imageBase);
			case "add_favorite":
			case "remove_favorite":
			case "is_favorite":
				if (Find("recipes", id) == null)
					break;
				if (function != "is_favorite")
					deviceFavorites.Remove(id);
				if (function == "add_favorite")
					deviceFavorites.Insert(0, id);
				return new JsonObject { ["is_favorite"] = deviceFavorites.Contains(id) ? 1 : 0 };
			case "books":
				return new JsonObject { ["books"] = new JsonArray(data["books"].AsArray().Select(b => (JsonNode)new JsonObject {
					["title"] = (string)b["title"], ["thumbnail"] = imageBase + (string)b["thumbnail"],
					["description"] = (string)b["description"], ["download_url"] = (string)b["download_url"] }).ToArray()) };
			case "ads":
				return new JsonObject { ["ads"] = data["ads"].DeepClone() };
			case "background_images":
				return new JsonObject { ["images"] = new JsonArray(data["backgrounds"].AsArray().Select(b => (JsonNode)new JsonObject {
					["src"] = imageBase + (string)b["src"], ["version"] = (int)b["version"] }).ToArray()) };
			default:
				throw new FormatException("unknown function " + function);
		}
		status = 404;
		return new JsonObject { ["error"] = "no recipe " + id };
	}

	JsonNode Page(IEnumerable<JsonNode> recipes, NameValueCollection query, string imageBase)
	{
		List<JsonNode> all = recipes.ToList();
		int page;
		if (!int.TryParse(query["page"], out page) || page < 1)
			page = 1;
		List<JsonNode> onPage = all.Skip((page - 1) * PageSize).Take(PageSize).ToList();
		return new JsonObject {
			["total_results"] = all.Count,
			["total_pages"] = (all.Count + PageSize - 1) / PageSize,
			["recipes_per_page"] = onPage.Count,
			["recipes"] = new JsonArray(onPage.Select(r => (JsonNode)Summary(r, imageBase)).ToArray())
		};
	}

	JsonObject Summary(JsonNode recipe, string imageBase)
	{
		JsonNode author = Find("authors", (string)recipe["author_id"]);
		string avatar = (string)author["avatar"];
		return new JsonObject {
			["recipe_id"] = (string)recipe["id"], ["title"] = (string)recipe["title"], ["rating"] = (double)recipe["rating"],
			["thumbnail"] = imageBase + "recipe_" + (string)recipe["id"] + ".png", ["author"] = (string)author["name"],
			["author_id"] = (string)author["id"], ["author_avatar"] = avatar == null ? null : imageBase + avatar,
			["ranking_title"] = (string)author["rank"], ["recipe_complexity"] = (string)recipe["complexity"],
			["preparation_minutes"] = (string)recipe["minutes"]
		};
	}

	JsonObject Details(JsonNode recipe, string imageBase)
	{
		return new JsonObject {
			["rating"] = (double)recipe["rating"], ["votes_no"] = (int)recipe["votes"],
			["category"] = (string)Find("categories", (string)recipe["category_id"])["name"], ["category_id"] = (string)recipe["category_id"],
			["author_id"] = (string)recipe["author_id"], ["description"] = (string)recipe["description"],
			["ingredients"] = recipe["ingredients"].DeepClone(),
			["comments"] = new JsonArray(recipe["comments"].AsArray().Select(c => (JsonNode)new JsonObject {
				["comment_author"] = (string)c["author"], ["comment_date"] = (string)c["date"], ["comment"] = (string)c["text"],
				["avatar"] = (string)c["avatar"] == null ? string.Empty : imageBase + (string)c["avatar"] }).ToArray()),
			["photos"] = new JsonArray(recipe["photos"].AsArray().Select(p => (JsonNode)(imageBase + (string)p)).ToArray())
		};
	}
}
