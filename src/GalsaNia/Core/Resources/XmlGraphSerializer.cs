/*
 * Wraps one XML element as a graph node. It reads the element's name, text and attributes, and
 * walks slash paths of child element names to reach nested nodes. Children picks the direct child
 * elements with a given name, or all of them for "*". Each lookup wraps the elements it finds in
 * new wrappers, so setting Text changes the element inside its document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// IGraphSerializer over an XML element.
	/// </summary>
	public class XmlGraphSerializer : IGraphSerializer
	{
		#region Private Members

		private readonly XmlElement _element;

		#endregion


		#region Constructor

		public XmlGraphSerializer( XmlElement element )
		{
			_element = element;
		}

		#endregion


		#region IGraphSerializer Members

		public string Name
		{
			get { return _element.Name; }
		}

		public string Text
		{
			get { return _element.InnerText; }
			set { _element.InnerText = value; }
		}

		public IGraphSerializer GetChildNode( string path )
		{
			return GetChildNode( path, 0 );
		}

		public IGraphSerializer GetChildNode( string path, int index )
		{
			// Empty segments are dropped, so "/a//b" walks a then b; an empty path wraps this
			// element again.
			string[] steps = path.Split( new[] {'/'}, System.StringSplitOptions.RemoveEmptyEntries );
			XmlElement current = _element;
			for ( int i = 0; i < steps.Length && current != null; i++ )
			{
				// Every step but the last takes the first match, and the last takes the index-th
				// one; for "a/b" with index 2, that is the third b of the first a.
				current = Children( current, steps[i] ).ElementAtOrDefault( i == steps.Length - 1 ? index : 0 );
			}
			return current == null ? null : new XmlGraphSerializer( current );
		}

		public IEnumerable<IGraphSerializer> GetChildNodes( string name )
		{
			return Children( _element, name ).Select( each => (IGraphSerializer)new XmlGraphSerializer( each ) ).ToList();
		}

		public string GetAttribute( string name, string defaultValue )
		{
			XmlAttribute attribute = _element.Attributes[name];
			return attribute == null ? defaultValue : attribute.Value;
		}

		#endregion


		#region Private

		private static IEnumerable<XmlElement> Children( XmlElement parent, string name )
		{
			return parent.ChildNodes.OfType<XmlElement>().Where( each => name == "*" || each.Name == name );
		}

		#endregion
	}
}
