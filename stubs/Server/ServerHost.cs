// Stands in for the game's account server: an HttpListener on 127.0.0.1 that answers the form POSTs of
// src/Game/Server (register, login, reset password, update profile, missions, version) with
// <Response><Success/><ErrorCode/>…</Response>, computed from the request and the data folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GameServer
{
	public static class ServerHost
	{
		// The error codes as ServerErrorUtils.ErrorCodeToServerError reads them.
		public enum Code { NoError, Timeout, ServerMaintenance, InvalidLogin, UserExists, EmailNotFound, InvalidToken,
			NoVersionAvailable, InvalidEmailFormat, UncorfimedRegistration }

		/// <summary>
		/// The data folder shipped next to the project (stubs/Server/data), named at build time.
		/// </summary>
		public static string DefaultDataFolder
		{
			get
			{
				return typeof(ServerHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
					.First(attribute => attribute.Key == "DefaultDataFolder").Value;
			}
		}

		/// <summary>
		/// Starts listening on http://127.0.0.1:port/ with the given data folder (created if missing);
		/// disposing the handle stops the server. Log lines go to log (standard output when null).
		/// </summary>
		public static IDisposable Start(int port, string dataFolder, TextWriter log = null)
		{
			return new RunningServer(port, dataFolder, log ?? Console.Out);
		}

		// <Response><Success/><ErrorCode/>…content</Response>; Success is true for NoError only.
		static XElement Answer(Code code, params object[] content)
		{
			return new XElement("Response", new XElement("Success", code == Code.NoError ? "true" : "false"),
				new XElement("ErrorCode", (int)code), content);
		}

		sealed class RunningServer : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			readonly Thread thread;
			readonly string dataFolder;
			readonly TextWriter log;
			readonly UserStore users;
			readonly Dictionary<string, Func<NameValueCollection, XElement>> routes;

			public RunningServer(int port, string dataFolder, TextWriter log)
			{
				this.dataFolder = Path.GetFullPath(dataFolder);
				this.log = log;
				Directory.CreateDirectory(this.dataFolder);
				users = new UserStore(Path.Combine(this.dataFolder, "users.xml"));
				routes = new Dictionary<string, Func<NameValueCollection, XElement>>
				{
					{ "/register", Register },
					{ "/login", Login },
					{ "/reset-password", ResetPassword },
					{ "/update-profile", UpdateProfile },
					{ "/missions", Missions },
					{ "/version/windows", Version },
					{ "/version/osx", Version },
				};
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Prefixes.Add("http://localhost:" + port + "/");
				listener.Start();
				thread = new Thread(Run);
				thread.IsBackground = true;
				thread.Name = "Server";
				thread.Start();
			}

			public void Dispose()
			{
				if (listener.IsListening)
				{
					listener.Stop();
				}
				listener.Close();
				thread.Join(5000);
			}

			void Run()
			{
				while (true)
				{
					HttpListenerContext context;
					try
					{
						context = listener.GetContext();
					}
					catch (Exception)
					{
						// The listener was stopped.
						return;
					}
					try
					{
						Handle(context);
					}
					catch (Exception exception)
					{
						log.WriteLine("server error: " + exception.Message);
						context.Response.Abort();
					}
				}
			}

			void Handle(HttpListenerContext context)
			{
				HttpListenerRequest request = context.Request;
				string path = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
				Func<NameValueCollection, XElement> route;
				if (!routes.TryGetValue(path, out route))
				{
					Reply(context, 404, "Not found\n", "404");
					return;
				}
				if (request.HttpMethod != "POST")
				{
					Reply(context, 405, "Only POST\n", "405");
					return;
				}
				string body;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				NameValueCollection form = HttpUtility.ParseQueryString(body);
				XElement response;
				lock (users)
				{
					XElement settings = ReadSettings();
					bool maintenance = settings != null && ((string)settings.Element("Maintenance") ?? string.Empty).Trim().ToLowerInvariant() == "true";
					response = maintenance ? Answer(Code.ServerMaintenance) : route(form);
				}
				Code code = (Code)(int)response.Element("ErrorCode");
				Reply(context, 200, response.ToString(), (int)code + " " + code);
			}

			void Reply(HttpListenerContext context, int status, string text, string result)
			{
				log.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + result);
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				context.Response.StatusCode = status;
				context.Response.ContentType = status == 200 ? "text/xml; charset=utf-8" : "text/plain";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}

			XElement Register(NameValueCollection form)
			{
				string email = (form["Email"] ?? string.Empty).Trim();
				string password = form["Password"] ?? string.Empty;
				if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$"))
				{
					return Answer(Code.InvalidEmailFormat);
				}
				if (users.FindByEmail(email) != null)
				{
					return Answer(Code.UserExists);
				}
				if (password.Length == 0)
				{
					return Answer(Code.InvalidLogin);
				}
				UserAccount user = users.Add(email, password, form["GdprAgreement"]);
				return LoggedIn(user);
			}

			XElement Login(NameValueCollection form)
			{
				UserAccount user = users.FindByEmail(form["Email"]);
				if (user == null || !UserStore.CheckPassword(user, form["Password"]))
				{
					return Answer(Code.InvalidLogin);
				}
				return LoggedIn(user);
			}

			// Each login gives a new token; the previous one stops working.
			XElement LoggedIn(UserAccount user)
			{
				user.ServerToken = UserStore.NewToken();
				users.Save();
				XElement profile = new XElement("UserProfile");
				foreach (KeyValuePair<string, string> field in user.Profile)
				{
					profile.Add(new XElement(field.Key, field.Value));
				}
				return Answer(Code.NoError, new XElement("Email", user.Email), new XElement("ServerToken", user.ServerToken), profile);
			}

			XElement ResetPassword(NameValueCollection form)
			{
				UserAccount user = users.FindByEmail(form["Email"]);
				if (user == null)
				{
					return Answer(Code.EmailNotFound);
				}
				string password = UserStore.NewPassword();
				UserStore.SetPassword(user, password);
				users.Save();
				string mail = "To: " + user.Email + "\nSubject: Nove heslo\n\nVase nove heslo: " + password + "\n";
				log.Write("mail:\n" + mail);
				File.AppendAllText(Path.Combine(dataFolder, "outbox.txt"), mail + "\n");
				return Answer(Code.NoError);
			}

			XElement UpdateProfile(NameValueCollection form)
			{
				UserAccount user = users.FindByToken(form["ServerToken"]);
				if (user == null)
				{
					return Answer(Code.InvalidToken);
				}
				// The keys UserProfileProcessor.LoadProfile reads, with the form of value each must have
				// (AdditiveScore, also sent, is never read back and so not kept).
				string[,] keys = { { "Score", "int" }, { "GameStarted", "bool" }, { "SimpleMissionsPlayed", "int" },
					{ "ComplexMissionsPlayed", "int" }, { "CompletedMissions", "ints" }, { "SelectedCarIndex", "int" },
					{ "Cars", "json" } };
				for (int i = 0; i < keys.GetLength(0); i++)
				{
					string value = form[keys[i, 0]];
					if (value != null && IsValid(value, keys[i, 1]))
					{
						user.Profile[keys[i, 0]] = value;
					}
				}
				users.Save();
				return Answer(Code.NoError);
			}

			static bool IsValid(string value, string kind)
			{
				int number;
				bool flag;
				return kind == "int" ? int.TryParse(value, out number)
					: kind == "bool" ? bool.TryParse(value, out flag)
					: kind == "ints" ? value.Split(',', StringSplitOptions.RemoveEmptyEntries).All(part => int.TryParse(part, out number))
					: value.StartsWith("[") && value.EndsWith("]");
			}

			XElement Missions(NameValueCollection form)
			{
				XElement missions = new XElement("Missions");
				string path = Path.Combine(dataFolder, "missions.xml");
				if (File.Exists(path))
				{
					missions.Add(XDocument.Load(path).Root.Elements("Mission"));
				}
				return Answer(Code.NoError, missions);
			}

			// Offers AvailableVersion of server.xml when the sent version is older, else NoVersionAvailable.
			XElement Version(NameValueCollection form)
			{
				XElement settings = ReadSettings();
				XElement available = settings == null ? null : settings.Element("AvailableVersion");
				if (available == null)
				{
					return Answer(Code.NoVersionAvailable);
				}
				int major = Number((string)available.Element("Major"));
				int minor = Number((string)available.Element("Minor"));
				int patch = Number((string)available.Element("Patch"));
				if ((Number(form["Major"]), Number(form["Minor"]), Number(form["Patch"])).CompareTo((major, minor, patch)) >= 0)
				{
					return Answer(Code.NoVersionAvailable);
				}
				return Answer(Code.NoError, new XElement("AvailableVersion", new XElement("Major", major),
					new XElement("Minor", minor), new XElement("Patch", patch),
					new XElement("Url", ((string)available.Element("Url") ?? string.Empty).Trim())));
			}

			static int Number(string text)
			{
				int number;
				int.TryParse(text, out number);
				return number;
			}

			// server.xml (null when absent) is read at every request, so a change takes effect at once.
			XElement ReadSettings()
			{
				string path = Path.Combine(dataFolder, "server.xml");
				return File.Exists(path) ? XDocument.Load(path).Root : null;
			}
		}
	}
}
