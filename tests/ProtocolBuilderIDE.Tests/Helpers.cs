using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ConfigEditor;
using Microsoft.Win32;
using MK.Windows.Forms;
using RegistryUtilityNS;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// What the test classes share: the form's members, the form without its window, a command
	/// added from its template, and the registry values that the code reads.
	/// </summary>
	static class Helpers
	{
		public static FieldInfo Field(string name)
		{
			return typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		}

		public static object Call(object form, string method, params object[] args)
		{
			return typeof(PBScriptEditor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
		}

		/// <summary>The program's form without its window, with the fields the called code reads.</summary>
		public static PBScriptEditor Form(params object[] fields)
		{
			PBScriptEditor form = (PBScriptEditor)FormatterServices.GetUninitializedObject(typeof(PBScriptEditor));
			GC.SuppressFinalize(form);
			for (int i = 0; i < fields.Length; i += 2)
				Field((string)fields[i]).SetValue(form, fields[i + 1]);
			return form;
		}

		/// <summary>A command from the template of the menu entry starting with text, on slave number slave (added when new).</summary>
		public static TreeNode AddCommand(XTree tree, NetworkDef net, int slave, string text)
		{
			while (tree.Nodes[0].Nodes.Count < slave)
			{
				tree.AddChild(tree.Nodes[0], XTree.RootDef.Nodes[0]);
				net.Slaves.Last().Address = slave.ToString();
			}
			return tree.AddChild(tree.Nodes[0].Nodes[slave - 1], XTree.Templates.First(t => t.Text.StartsWith(text)));
		}

		/// <summary>Runs action while a timer closes each modal box that it shows; returns their captions.</summary>
		public static List<string> ClosingBoxes(Action action)
		{
			List<string> shown = new List<string>();
			using (Timer closer = new Timer { Interval = 50 })
			{
				closer.Tick += delegate
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Modal);
					if (box != null) { shown.Add(box.Text); box.Close(); }
				};
				closer.Start();
				action();
			}
			return shown;
		}

		/// <summary>The serial link values under the code's key, in the order SetCommDataToDebugger reads them.</summary>
		public static readonly string[] RsPaths = { @"PB\Com", @"PB\RS\Port", @"PB\RS\Baud", @"PB\RS\Parity", @"PB\RS\StopBits" };

		public static object[] ReadRegistry(string[] paths)
		{
			RegistryUtility reg = new RegistryUtility(frmConfigEditor.RegistryCompany);
			return paths.Select(p => reg[p]).ToArray();
		}

		/// <summary>Sets the values under the code's key; null deletes one.</summary>
		public static void WriteRegistry(string[] paths, object[] values)
		{
			for (int i = 0; i < paths.Length; i++)
			{
				int cut = paths[i].LastIndexOf('\\');
				using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\" + frmConfigEditor.RegistryCompany + @"\" + paths[i].Substring(0, cut)))
				{
					if (values[i] != null) k.SetValue(paths[i].Substring(cut + 1), values[i]);
					else k.DeleteValue(paths[i].Substring(cut + 1), false);
				}
			}
		}
	}
}
