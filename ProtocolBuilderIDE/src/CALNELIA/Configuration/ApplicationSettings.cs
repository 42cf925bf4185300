using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CALNELIA.Configuration
{
	/// <summary>
	/// Key/value settings kept in an XML file in the user's application data folder. The file is
	/// read once on construction; SaveConfiguration writes the whole map back.
	/// </summary>
	public class ApplicationSettings : IDisposable
	{
		private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		private static readonly string FileName = Path.Combine(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ProtocolBuilderIDE"), "settings.xml");

		/// <summary>
		/// Loads the stored values; a missing or unreadable file gives an empty map.
		/// </summary>
		public ApplicationSettings()
		{
			try
			{
				if (!File.Exists(FileName))
					return;
				XmlDocument doc = new XmlDocument();
				doc.Load(FileName);
				foreach (XmlElement e in doc.DocumentElement.SelectNodes("add"))
					m_values[e.GetAttribute("key")] = e.GetAttribute("value");
			}
			catch
			{
				m_values.Clear();
			}
		}

		/// <summary>
		/// The stored value, or null when the key is missing.
		/// </summary>
		public string GetValue(string key)
		{
			string value;
			return m_values.TryGetValue(key, out value) ? value : null;
		}

		public void SetValue(string key, string value)
		{
			m_values[key] = value ?? "";
		}

		/// <summary>
		/// Writes every value to the file, creating its folder when needed.
		/// </summary>
		public void SaveConfiguration()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("settings");
			doc.AppendChild(root);
			foreach (KeyValuePair<string, string> kv in m_values)
			{
				XmlElement e = doc.CreateElement("add");
				e.SetAttribute("key", kv.Key);
				e.SetAttribute("value", kv.Value);
				root.AppendChild(e);
			}
			doc.Save(FileName);
		}

		/// <summary>
		/// Holds nothing open, so it does not persist: the values stay usable and a later
		/// SaveConfiguration (the Options dialog's OK saves after its Close has disposed this) still
		/// writes them. Cancel therefore leaves the file as it was.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
