using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace MK.Windows.Forms.XmlTree
{
	/// <summary>
	/// One node type of the tree (a NodeType element): its controller, the popup entry that adds it
	/// and the node types it may hold (Nodes). A node to create (a Template element and its children)
	/// is a NodeDef of such a type carrying preset field values; its Required children are created
	/// with it.
	/// </summary>
	public class NodeDef
	{
		public string Name { get; set; }
		public string Text { get; set; }
		public Type Type { get; set; }
		/// <summary>
		/// Text of the popup entry that adds a node of this type.
		/// </summary>
		public string Popup { get; set; }
		/// <summary>
		/// At most one node of this type under one parent.
		/// </summary>
		public bool Single { get; set; }
		/// <summary>
		/// Template key (the sSelCmd handed to AddNode) and the fieldbus the template belongs to.
		/// </summary>
		public string SelCmd { get; set; }
		public string Fieldbus { get; set; }

		public string Value { get; set; }
		public bool ValueRO { get; set; }
		public string ColType { get; set; }
		public string ColNr { get; set; }
		public string DataType { get; set; }
		public string Length { get; set; }
		public string Location { get; set; }

		public List<NodeDef> Nodes { get; } = new List<NodeDef>();
		public List<NodeDef> Required { get; } = new List<NodeDef>();

		/// <summary>
		/// Reads a NodeType element and the node types nested in it; Controller is the full name of
		/// the controller type in asm.
		/// </summary>
		public static NodeDef FromType(XmlElement e, Assembly asm)
		{
			NodeDef d = Read(e, null);
			d.Type = asm.GetType(e.GetAttribute("Controller"), true);
			d.Popup = Attr(e, "Popup") ?? "Add " + d.Name;
			d.Single = e.GetAttribute("Single") == "true";
			foreach (XmlElement c in e.SelectNodes("NodeType"))
			{
				d.Nodes.Add(FromType(c, asm));
			}
			return d;
		}

		/// <summary>
		/// Reads a node to create of the given type with its presets. Each child element is named
		/// after one of type's child node types and becomes a Required child; their order gives ColNr.
		/// </summary>
		public static NodeDef FromTemplate(XmlElement e, NodeDef type)
		{
			NodeDef d = Read(e, type);
			int nr = 0;
			foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
			{
				NodeDef t = type.Nodes.Find(n => n.Name == c.Name);
				if (t == null)
				{
					throw new XmlTreeException("Unknown node type <" + c.Name + "> below " + type.Name + ".");
				}
				NodeDef r = FromTemplate(c, t);
				r.ColNr = r.ColNr ?? (++nr).ToString();
				d.Required.Add(r);
			}
			return d;
		}

		static NodeDef Read(XmlElement e, NodeDef type)
		{
			NodeDef d = new NodeDef();
			d.Name = Attr(e, "Name") ?? type.Name;
			d.Text = Attr(e, "Text") ?? d.Name;
			d.SelCmd = Attr(e, "Key");
			d.Fieldbus = Attr(e, "Fieldbus");
			d.Value = Attr(e, "Value");
			d.ValueRO = e.GetAttribute("ValueRO") == "true";
			d.ColType = Attr(e, "ColType");
			d.ColNr = Attr(e, "ColNr");
			d.DataType = Attr(e, "DataType");
			d.Length = Attr(e, "Length");
			d.Location = Attr(e, "Location");
			if (type != null)
			{
				d.Type = type.Type;
				d.Popup = type.Popup;
			}
			return d;
		}

		static string Attr(XmlElement e, string name)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) : null;
		}
	}
}
