using System.Xml;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Parses XML text into a graph whose root node is the document element.
	/// </summary>
	public class XmlGraphSerializerFactory
	{
		/// <summary>
		/// name labels the document in errors; a text that is not XML throws XmlException.
		/// </summary>
		public IGraphSerializer CreateSerializer( string name, string text )
		{
			var document = new XmlDocument();
			try
			{
				document.LoadXml( text.TrimStart( '\ufeff' ) );
			}
			catch ( XmlException e )
			{
				throw new XmlException( "Cannot read " + name + ": " + e.Message, e );
			}
			return new XmlGraphSerializer( document.DocumentElement );
		}
	}
}
