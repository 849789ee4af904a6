// Stands in for the game's account server: its user accounts and their profiles, kept in users.xml of the
// data folder (read at start, written at each change).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace GameServer
{
	public class UserAccount
	{
		public string Email;
		public string Salt;
		public string PasswordHash;
		public string ServerToken;
		public string GdprAgreement;
		// Profile key (as UserProfileProcessor names it) → text, in the order first stored.
		public Dictionary<string, string> Profile = new Dictionary<string, string>();
	}

	public class UserStore
	{
		readonly string path;
		readonly Dictionary<string, UserAccount> users = new Dictionary<string, UserAccount>();

		public UserStore(string path)
		{
			this.path = path;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (XElement userElement in XDocument.Load(path).Root.Elements("User"))
			{
				UserAccount user = new UserAccount();
				user.Email = (string)userElement.Element("Email");
				user.Salt = (string)userElement.Element("Salt");
				user.PasswordHash = (string)userElement.Element("PasswordHash");
				user.ServerToken = (string)userElement.Element("ServerToken");
				user.GdprAgreement = (string)userElement.Element("GdprAgreement");
				XElement profile = userElement.Element("UserProfile");
				if (profile != null)
				{
					foreach (XElement field in profile.Elements())
					{
						user.Profile[field.Name.LocalName] = field.Value;
					}
				}
				users[Key(user.Email)] = user;
			}
		}

		public UserAccount FindByEmail(string email)
		{
			UserAccount user;
			users.TryGetValue(Key(email), out user);
			return user;
		}

		public UserAccount FindByToken(string token)
		{
			return string.IsNullOrEmpty(token) ? null : users.Values.FirstOrDefault(user => user.ServerToken == token);
		}

		public UserAccount Add(string email, string password, string gdprAgreement)
		{
			UserAccount user = new UserAccount();
			user.Email = email;
			user.GdprAgreement = gdprAgreement;
			SetPassword(user, password);
			users[Key(email)] = user;
			return user;
		}

		public static void SetPassword(UserAccount user, string password)
		{
			user.Salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
			user.PasswordHash = Hash(user.Salt, password);
		}

		public static bool CheckPassword(UserAccount user, string password)
		{
			return user.PasswordHash == Hash(user.Salt, password);
		}

		public static string NewToken()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		public static string NewPassword()
		{
			return RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789", 10);
		}

		public void Save()
		{
			XElement root = new XElement("Users");
			foreach (UserAccount user in users.Values)
			{
				XElement profile = new XElement("UserProfile");
				foreach (KeyValuePair<string, string> field in user.Profile)
				{
					profile.Add(new XElement(field.Key, field.Value));
				}
				root.Add(new XElement("User",
					new XElement("Email", user.Email),
					new XElement("Salt", user.Salt),
					new XElement("PasswordHash", user.PasswordHash),
					new XElement("ServerToken", user.ServerToken ?? string.Empty),
					new XElement("GdprAgreement", user.GdprAgreement ?? string.Empty),
					profile));
			}
			XDocument document = new XDocument(new XComment(" Users of the game server stand-in; written by the server. "), root);
			// Written beside and moved over, so a crash never leaves half a file.
			string temporary = path + ".tmp";
			document.Save(temporary);
			File.Move(temporary, path, true);
		}

		static string Key(string email)
		{
			return (email ?? string.Empty).Trim().ToLowerInvariant();
		}

		static string Hash(string salt, string password)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(salt + ":" + (password ?? string.Empty));
			return Convert.ToHexString(SHA256.HashData(bytes));
		}
	}
}
