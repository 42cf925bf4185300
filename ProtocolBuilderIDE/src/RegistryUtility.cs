using System;
using Microsoft.Win32;

namespace RegistryUtilityNS
{
	/// <summary>
	/// Reads and writes string values under HKCU\Software\&lt;company&gt;. A path "A\B\Name" names
	/// the value "Name" of key A\B; a path of one segment names the key itself (its default value).
	/// </summary>
	public class RegistryUtility
	{
		private readonly string m_root;

		public RegistryUtility(string company)
		{
			m_root = @"Software\" + company;
		}

		/// <summary>
		/// Splits a path into the full key path and the value name ("" for the default value).
		/// </summary>
		private void Split(string path, out string key, out string name)
		{
			int i = path.LastIndexOf('\\');
			key = m_root + @"\" + (i < 0 ? path : path.Substring(0, i));
			name = i < 0 ? "" : path.Substring(i + 1);
		}

		/// <summary>
		/// Get: the stored value, or null when the key or value is absent or cannot be read.
		/// Set: creates the key as needed and stores the value as a string (null is stored as "").
		/// </summary>
		public object this[string path]
		{
			get
			{
				try
				{
					string key, name;
					Split(path, out key, out name);
					using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
					{
						return k == null ? null : k.GetValue(name);
					}
				}
				catch
				{
					return null;
				}
			}
			set
			{
				string key, name;
				Split(path, out key, out name);
				using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
				{
					k.SetValue(name, value == null ? "" : value.ToString());
					k.Flush();
				}
			}
		}

		/// <summary>
		/// Registers a file type for the current user (Software\Classes): extension to ProgID, its
		/// description, icon and open command. Any failure is ignored.
		/// </summary>
		public void Associate(string ext, string progId, string description, string icon, string exe)
		{
			try
			{
				using (RegistryKey classes = Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
				{
					using (RegistryKey e = classes.CreateSubKey(ext))
						e.SetValue("", progId);
					using (RegistryKey p = classes.CreateSubKey(progId))
					{
						p.SetValue("", description);
						using (RegistryKey i = p.CreateSubKey("DefaultIcon"))
							i.SetValue("", icon);
						using (RegistryKey c = p.CreateSubKey(@"shell\open\command"))
							c.SetValue("", "\"" + exe + "\" \"%1\"");
					}
					classes.Flush();
				}
			}
			catch
			{
			}
		}
	}
}
