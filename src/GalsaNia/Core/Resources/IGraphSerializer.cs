using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// One node of a loaded data tree (an XML element). Paths are child names joined by '/', below
	/// this node; "*" matches any name.
	/// </summary>
	public interface IGraphSerializer
	{
		/// <summary>
		/// The node's tag name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The node's text; setting it replaces the node's content.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// The first node at the path, or null.
		/// </summary>
		IGraphSerializer GetChildNode( string path );

		/// <summary>
		/// The index-th node (from 0) matching the last step of the path, or null.
		/// </summary>
		IGraphSerializer GetChildNode( string path, int index );

		/// <summary>
		/// The direct children with this name ("*" for all), in document order.
		/// </summary>
		IEnumerable<IGraphSerializer> GetChildNodes( string name );

		/// <summary>
		/// The attribute's value, or defaultValue when the node has no such attribute.
		/// </summary>
		string GetAttribute( string name, string defaultValue );
	}
}
