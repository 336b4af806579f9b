// Stand-in for the online services the game calls: the leaderboard web API, the IP check, IP-to-country and coordinates-to-country.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

/// <summary>
/// A local HTTP server that the game reaches as its HTTP proxy: it answers by the request's host, keeps
/// the leaderboard's players and scores, and looks up countries in a small table.
/// </summary>
public static class OnlineServices
{
	/// <summary>
	/// One line of the country table: an address range or a box of coordinates.
	/// </summary>
	class Area
	{
		public IPAddress First, Last;
		public double South, West, North, East;
		public string Country;
	}

	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
	static string ApiKey = "YOUR_SCOREOID_API_KEY";
	static string GameID = "YOUR_SCOREOID_GAME_ID";
	static string StorePath;
	static List<Dictionary<string, string>> Players = new List<Dictionary<string, string>>();
	static List<Dictionary<string, string>> Scores = new List<Dictionary<string, string>>();
	static List<Area> Ranges = new List<Area>();
	static List<Area> Boxes = new List<Area>();
	static readonly string[] PlayerMethods = { "editPlayer", "getPlayer", "getPlayerField", "deletePlayer" };

	/// <summary>
	/// OnlineServices PORT [--store FILE] [--countries FILE] [--api-key KEY]
	/// </summary>
	public static void Main(string[] args)
	{
		string countriesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "countries.txt");
		for (int i = 1; i < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--store": StorePath = args[i + 1]; break;
				case "--countries": countriesPath = args[i + 1]; break;
				case "--api-key": ApiKey = args[i + 1]; break;
				default: throw new ArgumentException("Unknown option " + args[i]);
			}
		}
		LoadCountries(countriesPath);
		if (StorePath != null && File.Exists(StorePath))
		{
			XElement store = XElement.Load(StorePath);
			Players = store.Elements("player").Select(Fields).ToList();
			Scores = store.Elements("score").Select(Fields).ToList();
		}

		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				try
				{
					Serve(client);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
				}
			}
		}
	}

	static void LoadCountries(string path)
	{
		foreach (string line in File.ReadAllLines(path))
		{
			string[] part = line.Split(new[] { ' ', '\t' }, line.StartsWith("range") ? 4 : 6, StringSplitOptions.RemoveEmptyEntries);
			if (part.Length == 4 && part[0] == "range")
			{
				Ranges.Add(new Area { First = IPAddress.Parse(part[1]), Last = IPAddress.Parse(part[2]), Country = part[3] });
			}
			else if (part.Length == 6 && part[0] == "box")
			{
				Boxes.Add(new Area { South = double.Parse(part[1], Invariant), West = double.Parse(part[2], Invariant),
					North = double.Parse(part[3], Invariant), East = double.Parse(part[4], Invariant), Country = part[5] });
			}
			else if (part.Length > 0 && !part[0].StartsWith("#"))
			{
				throw new FormatException("Not a range or a box: " + line);
			}
		}
	}

	/// <summary>
	/// Reads one HTTP request (an absolute URI when it comes as a proxy request) and answers it. Not
	/// HttpListener: under Mono it takes requests for other hosts only on a wildcard prefix, which listens
	/// on every interface.
	/// </summary>
	static void Serve(TcpClient client)
	{
		client.ReceiveTimeout = 10000;
		NetworkStream stream = client.GetStream();
		StreamReader reader = new StreamReader(stream, Latin1);
		string[] request = reader.ReadLine().Split(' ');
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
		{
			headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
		}
		char[] body = new char[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
		if (body.Length > 0 && headers.ContainsKey("Expect"))
		{
			Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
		}
		for (int read = 0, count = 1; read < body.Length && count > 0; read += count)
		{
			count = reader.Read(body, read, body.Length - read);
		}

		Uri url = new Uri(request[1].StartsWith("/") ? "http://" + headers["Host"] + request[1] : request[1]);
		Dictionary<string, string> fields = new Dictionary<string, string>();
		AddFields(url.Query.TrimStart('?'), fields);
		AddFields(Encoding.UTF8.GetString(Latin1.GetBytes(body)), fields);
		Console.WriteLine(request[0] + " " + url);

		string status = "200 OK", type = "text/xml; charset=utf-8", answer;
		try
		{
			switch (url.Host)
			{
				case "checkip.dyndns.org":
					type = "text/html";
					answer = "<html><head><title>Current IP Check</title></head><body>Current IP Address: "
						+ ((IPEndPoint)client.Client.RemoteEndPoint).Address + "</body></html>";
					break;
				case "api.ipinfodb.com":
					type = "text/plain";
					answer = IPToCountry(Field(fields, "ip"));
					break;
				case "ws.geonames.org":
					answer = CoordinatesToCountry(Field(fields, "lat"), Field(fields, "lng")).ToString();
					break;
				default:
					answer = Api(url.AbsolutePath.Substring(url.AbsolutePath.LastIndexOf('/') + 1), fields).ToString();
					break;
			}
		}
		catch (Exception ex)
		{
			status = "500 Internal Server Error";
			type = "text/plain";
			answer = ex.Message;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		Write(stream, "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(bytes, 0, bytes.Length);
	}

	static void Write(Stream stream, string text)
	{
		byte[] bytes = Latin1.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}

	static void AddFields(string text, Dictionary<string, string> fields)
	{
		foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			fields[WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals))] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
		}
	}

	static string Field(Dictionary<string, string> fields, string name)
	{
		string value;
		return fields.TryGetValue(name, out value) ? value : null;
	}

	/// <summary>
	/// The answer has the form OK;IP;HOSTNAME;COUNTRY, or holds ERROR when no range matches.
	/// </summary>
	static string IPToCountry(string ip)
	{
		IPAddress address;
		if (!IPAddress.TryParse(ip ?? string.Empty, out address))
		{
			return "ERROR;" + ip + ";;Invalid IP address";
		}
		foreach (Area range in Ranges)
		{
			if (Compare(address, range.First) >= 0 && Compare(address, range.Last) <= 0)
			{
				return "OK;" + ip + ";;" + range.Country;
			}
		}
		return "ERROR;" + ip + ";;No country found for this address";
	}

	/// <summary>
	/// Orders addresses by their bytes; addresses of another family never fall inside a range.
	/// </summary>
	static int Compare(IPAddress a, IPAddress b)
	{
		byte[] x = a.GetAddressBytes(), y = b.GetAddressBytes();
		if (x.Length != y.Length)
		{
			return x.Length - y.Length;
		}
		for (int i = 0; i < x.Length; i++)
		{
			if (x[i] != y[i])
			{
				return x[i] - y[i];
			}
		}
		return 0;
	}

	/// <summary>
	/// A country element with its countryName, or no country element when no box holds the point.
	/// </summary>
	static XElement CoordinatesToCountry(string latitude, string longitude)
	{
		double lat, lng;
		if (double.TryParse(latitude, NumberStyles.Float, Invariant, out lat) && double.TryParse(longitude, NumberStyles.Float, Invariant, out lng))
		{
			foreach (Area box in Boxes)
			{
				if (lat >= box.South && lat <= box.North && lng >= box.West && lng <= box.East)
				{
					return new XElement("geonames", new XElement("country", new XElement("countryName", box.Country)));
				}
			}
		}
		return new XElement("geonames", new XElement("status", new XAttribute("message", "No country found for these coordinates")));
	}

	/// <summary>
	/// The leaderboard API: the last part of the path names the method.
	/// </summary>
	static XElement Api(string method, Dictionary<string, string> fields)
	{
		if (Field(fields, "api_key") != ApiKey)
		{
			return new XElement("error", "The API key is not valid");
		}
		if (Field(fields, "game_id") != GameID)
		{
			return new XElement("error", "The game ID is not valid");
		}
		foreach (string name in new[] { "api_key", "game_id", "response", "rank" })
		{
			fields.Remove(name);
		}
		string username = Field(fields, "username");
		Dictionary<string, string> player = Players.Find(p => p["username"] == username);
		if (player == null && PlayerMethods.Contains(method))
		{
			return new XElement("error", "Player not found");
		}

		switch (method)
		{
			case "createPlayer":
				if (string.IsNullOrEmpty(username))
				{
					return new XElement("error", "A username is required");
				}
				if (player != null)
				{
					return new XElement("error", "A player with that username already exists");
				}
				Players.Add(fields);
				return Saved("The player has been created");

			case "editPlayer":
				foreach (KeyValuePair<string, string> field in fields)
				{
					player[field.Key] = field.Value;
				}
				return Saved("The player has been updated");

			case "getPlayer":
				return new XElement("players", PlayerElement(player, Bests()));

			case "getPlayerField":
				XAttribute value = PlayerElement(player, Bests()).Attributes().FirstOrDefault(a => a.Name.LocalName == Field(fields, "field"));
				return value == null ? new XElement("error", "Field not found") : new XElement(value.Name, value.Value);

			case "getPlayers":
				Dictionary<string, int> bests = Bests();
				return new XElement("players", Players.Take(Limit(fields)).Select(p => PlayerElement(p, bests)));

			case "deletePlayer":
				Players.Remove(player);
				Scores.RemoveAll(s => s["username"] == username);
				return Saved("The player has been deleted");

			case "createScore":
				int score;
				DateTime created = DateTime.Now;
				if (string.IsNullOrEmpty(username) || !int.TryParse(Field(fields, "score"), out score))
				{
					return new XElement("error", "A username and a whole score are required");
				}
				if (fields.ContainsKey("created") && !DateTime.TryParse(fields["created"], Invariant, DateTimeStyles.None, out created))
				{
					return new XElement("error", "The date is not valid");
				}
				fields["created"] = created.ToString("yyyy-MM-dd HH:mm:ss", Invariant);
				Scores.Add(fields);
				return Saved("The score has been saved");

			case "getBestScores":
				return new XElement("scores", BestScores(fields));
		}
		return new XElement("error", "Unknown method " + method);
	}

	/// <summary>
	/// Writes the store to its file, when one was named, and answers success.
	/// </summary>
	static XElement Saved(string message)
	{
		if (StorePath != null)
		{
			new XElement("store", Players.Select(p => Element("player", p)), Scores.Select(s => Element("score", s))).Save(StorePath);
		}
		return new XElement("success", message);
	}

	static XElement Element(string name, Dictionary<string, string> fields)
	{
		return new XElement(name, fields.Select(f => new XAttribute(f.Key, f.Value)));
	}

	static Dictionary<string, string> Fields(XElement element)
	{
		return element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
	}

	static int Limit(Dictionary<string, string> fields)
	{
		int limit;
		return int.TryParse(Field(fields, "limit"), out limit) && limit > 0 ? limit : int.MaxValue;
	}

	/// <summary>
	/// Each player's best: the higher of the best_score the game sent and the player's highest score.
	/// </summary>
	static Dictionary<string, int> Bests()
	{
		Dictionary<string, int> bests = new Dictionary<string, int>();
		int best;
		foreach (Dictionary<string, string> player in Players)
		{
			int.TryParse(Field(player, "best_score"), out best);
			bests[player["username"]] = best;
		}
		foreach (Dictionary<string, string> score in Scores)
		{
			bests.TryGetValue(score["username"], out best);
			bests[score["username"]] = Math.Max(best, int.Parse(score["score"]));
		}
		return bests;
	}

	/// <summary>
	/// The stored fields with the computed best_score and rank (1 for the highest best, 0 without a best).
	/// </summary>
	static XElement PlayerElement(Dictionary<string, string> player, Dictionary<string, int> bests)
	{
		int best = bests[player["username"]];
		XElement element = Element("player", player);
		element.SetAttributeValue("best_score", best);
		element.SetAttributeValue("rank", best > 0 ? 1 + bests.Values.Count(b => b > best) : 0);
		return element;
	}

	/// <summary>
	/// The board: each player's best score in the country (platform; empty means all countries) and in the
	/// days from start_date to end_date (both included), best first, at most limit, with the player's names.
	/// </summary>
	static IEnumerable<XElement> BestScores(Dictionary<string, string> fields)
	{
		string country = Field(fields, "platform");
		DateTime start, end;
		bool hasStart = DateTime.TryParse(Field(fields, "start_date"), Invariant, DateTimeStyles.None, out start);
		bool hasEnd = DateTime.TryParse(Field(fields, "end_date"), Invariant, DateTimeStyles.None, out end);
		return Scores
			.Where(s => string.IsNullOrEmpty(country) || string.Equals(Field(s, "platform"), country, StringComparison.OrdinalIgnoreCase))
			.Where(s => (!hasStart || DateTime.Parse(s["created"], Invariant).Date >= start.Date) && (!hasEnd || DateTime.Parse(s["created"], Invariant).Date <= end.Date))
			.GroupBy(s => s["username"])
			.Select(g => g.OrderByDescending(s => int.Parse(s["score"])).First())
			.OrderByDescending(s => int.Parse(s["score"])).ThenBy(s => s["created"])
			.Take(Limit(fields))
			.Select(s =>
			{
				XElement element = Element("score", s);
				Dictionary<string, string> player = Players.Find(p => p["username"] == s["username"]);
				if (player != null)
				{
					element.SetAttributeValue("first_name", Field(player, "first_name"));
					element.SetAttributeValue("last_name", Field(player, "last_name"));
				}
				return element;
			}).ToList();
	}
}
