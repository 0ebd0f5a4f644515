// Stands in for the game's leaderboard and analytics servers: plain HTTP servers on 127.0.0.1; the leaderboards keep
// their users in a file in the data folder, as a server keeps them across the game's launches.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

namespace Servers
{
	/// <summary>Starts both servers and maps the game's host names to them (call again after EngineHost.Reset to map anew).</summary>
	public static class GameServers
	{
		public static LeaderboardServer Leaderboards { get; private set; }
		public static AnalyticsServer Analytics { get; private set; }

		public static void StartAll(string dataFolder)
		{
			if (Leaderboards == null)
			{
				Leaderboards = new LeaderboardServer(dataFolder);
				Leaderboards.Start();
				Analytics = new AnalyticsServer();
				Analytics.Start();
			}
			EngineHost.MapHost("leaderboards.example", Leaderboards.HostAndPort);
			EngineHost.MapHost("analytics.example", Analytics.HostAndPort);
		}
	}

	/// <summary>An HTTP server on a free loopback port that keeps each request's path and query and answers from Answer.</summary>
	public abstract class LoopbackServer
	{
		protected readonly object m_Lock = new object();
		readonly List<string> m_Requests = new List<string>();
		HttpListener m_Listener;

		public string HostAndPort { get; private set; }

		/// <summary>Each request received, as path?query, in order.</summary>
		public List<string> Requests { get { lock (m_Lock) return new List<string>(m_Requests); } }

		/// <summary>Listens on a free port of 127.0.0.1 and returns "127.0.0.1:port".</summary>
		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HostAndPort = "127.0.0.1:" + port;
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add("http://" + HostAndPort + "/");
			m_Listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			return HostAndPort;
		}

		public void Stop() { m_Listener.Close(); }

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch { return; }
				int status = 200;
				string body;
				lock (m_Lock)
				{
					m_Requests.Add(context.Request.Url.PathAndQuery);
					body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		protected abstract string Answer(string path, NameValueCollection query, ref int status);
	}

	/// <summary>The leaderboards at /g666/: users made by users/new, ranked by score, hackers left off the boards; the users
	/// are kept in leaderboards.json in the data folder.</summary>
	public class LeaderboardServer : LoopbackServer
	{
		class User
		{
			public int id;
			public string deviceId;
			public string email;
			public string name = "";
			public int score;
			public bool hacker;
		}

		readonly string m_File;
		readonly List<User> m_Users = new List<User>();

		public LeaderboardServer(string dataFolder)
		{
			Directory.CreateDirectory(dataFolder);
			m_File = Path.Combine(dataFolder, "leaderboards.json");
			if (File.Exists(m_File)) m_Users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(m_File));
		}

		/// <summary>Puts a player on the board as if it had played already; returns its id.</summary>
		public int AddUser(string baseName, int score)
		{
			lock (m_Lock)
			{
				User user = new User { id = m_Users.Count + 1, name = baseName, score = score };
				m_Users.Add(user);
				Save();
				return user.id;
			}
		}

		protected override string Answer(string path, NameValueCollection query, ref int status)
		{
			User user = m_Users.FirstOrDefault(u => u.id.ToString() == query["user_id"]);
			switch (path)
			{
				case "/g666/users/new":
					user = new User { id = m_Users.Count + 1, deviceId = query["device_id"], email = query["email"] };
					m_Users.Add(user);
					Save();
					return ItemId(user.id.ToString());
				case "/g666/leaderboards":
					return Boards(user);
			}
			if (user == null || !path.StartsWith("/g666/users/"))
			{
				status = 404;
				return "{}";
			}
			switch (path)
			{
				case "/g666/users/update_score":
					user.score += int.Parse(query["score"]);
					break;
				case "/g666/users/update_basename":
					if (m_Users.Any(u => u != user && u.name == query["base_name"])) return ItemId("duplicate");
					user.name = query["base_name"];
					break;
				case "/g666/users/mark_hacker":
					user.hacker = query["is_hacker"] == "1";
					break;
				default:
					status = 404;
					return "{}";
			}
			Save();
			return ItemId(user.id.ToString());
		}

		void Save() { File.WriteAllText(m_File, JsonConvert.SerializeObject(m_Users)); }

		static string ItemId(string id) { return JsonConvert.SerializeObject(new { itemId = id }); }

		// The ten best, and the user with up to two places either side.
		string Boards(User user)
		{
			List<User> ranked = m_Users.Where(u => !u.hacker).OrderByDescending(u => u.score).ThenBy(u => u.id).ToList();
			int at = ranked.IndexOf(user);
			List<object> local = new List<object>();
			if (at >= 0)
				for (int i = System.Math.Max(0, at - 2); i <= System.Math.Min(ranked.Count - 1, at + 2); i++) local.Add(Entry(ranked[i], i + 1));
			List<object> global = ranked.Take(10).Select((u, i) => Entry(u, i + 1)).ToList();
			return JsonConvert.SerializeObject(new { localLeaderBoardList = local, globalLeaderBoardList = global });
		}

		static object Entry(User u, int rank)
		{
			return new { userId = u.id, levels = "", name = u.name, shardId = "", portrait = "", score = u.score.ToString(), rank = rank };
		}
	}

	/// <summary>The analytics events at /bi/clientevents, each kept as its query's pairs.</summary>
	public class AnalyticsServer : LoopbackServer
	{
		readonly List<Dictionary<string, string>> m_Events = new List<Dictionary<string, string>>();

		public List<Dictionary<string, string>> Events { get { lock (m_Lock) return new List<Dictionary<string, string>>(m_Events); } }

		protected override string Answer(string path, NameValueCollection query, ref int status)
		{
			if (path != "/bi/clientevents")
			{
				status = 404;
				return "{}";
			}
			m_Events.Add(query.AllKeys.ToDictionary(k => k, k => query[k]));
			return "{}";
		}
	}
}
