/*
 * Groups the fields of a response: a Name and Comments edited in the grid, plus five typed lists
 * of byte, word, double-word, register and checksum definitions. The lists are get-only and hidden
 * from the grid. XmlSerializer fills a get-only list by adding to the existing instance, so the
 * constructor must create every list before a load.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Description of Response.
	/// </summary>
	[DefaultProperty("Name")]
	public class ResponseDef
	{
		#region XML-attributes
		protected String name;
		protected String comments;
		protected String dataType;

		protected List<R_ByteDef> r_ByteDefList;
		protected List<R_WordDef> r_WordDefList;
		protected List<R_DWordDef> r_DWordDefList;
		protected List<R_RegisterDef> r_RegisterDefList;
		protected List<R_ChecksumDef> r_ChecksumDefList;
		#endregion
		
		#region Properties
		/// <summary>
		/// There is no setter. Callers add and remove items through the returned list, which is
		/// this object's own instance.
		/// </summary>
		[Browsable(false)]
		public List<R_ByteDef> R_ByteList
		{
			get 
			{
				return r_ByteDefList;
			}
		}

		[Browsable(false)]
		public List<R_WordDef> R_WordList
		{
			get 
			{
				return r_WordDefList;
			}
		}

		[Browsable(false)]
		public List<R_DWordDef> R_DWordList
		{
			get 
			{
				return r_DWordDefList;
			}
		}

		[Browsable(false)]
		public List<R_RegisterDef> R_RegisterList
		{
			get 
			{
				return r_RegisterDefList;
			}
		}

		[Browsable(false)]
		public List<R_ChecksumDef> R_ChecksumList
		{
			get 
			{
				return r_ChecksumDefList;
			}
		}

		[Category("General"), ReadOnly(false), Browsable(true),DefaultValue(""),Description("Comments about this command useful to the schema designers."), XmlAttribute("Comments")]
		public String Comments
		{
			set 
			{
				comments = value;
			}
			get 
			{
				return comments;
			}
		}

		/// <summary>
		/// Hidden from the grid and empty by default. Because "" equals DefaultValue, no DataType
		/// attribute is written for a new response.
		/// </summary>
		[Category("General"), ReadOnly(true), Browsable(false), DefaultValue(""), Description("The data type for this field."), XmlAttribute("DataType")]
		public String DataType
		{
			set
			{
				dataType = value;
			}
			get
			{
				return dataType;
			}
		}

		[Category("General"), ReadOnly(false), Browsable(true), DefaultValue("Response"), Description("The name of the response as part of the command."), XmlAttribute("Name")]
		public String Name
		{
			set
			{
				name = value;
			}
			get
			{
				return name;
			}
		}
		#endregion
		
		#region Constructors
		public ResponseDef()
		{
			// Comments and DataType match their empty DefaultValue and name matches "Response", so
			// a new response writes none of these attributes.
			comments = string.Empty;
			dataType = "";
			name = "Response";

			// All five lists are created here. Leaving one null would make its property return
			// null and break any load that adds into it.
			r_ByteDefList = new List<R_ByteDef>();
			r_WordDefList = new List<R_WordDef>();
			r_DWordDefList = new List<R_DWordDef>();
			r_RegisterDefList = new List<R_RegisterDef>();
			r_ChecksumDefList = new List<R_ChecksumDef>();
		}
		#endregion
	}
}
