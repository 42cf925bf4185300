using System;

namespace MK.Windows.Forms.XmlTree
{
	/// <summary>
	/// Thrown by a controller asked for an operation its node does not permit.
	/// </summary>
	public class XmlTreeException : Exception
	{
		public XmlTreeException(string message) : base(message)
		{
		}
	}
}
