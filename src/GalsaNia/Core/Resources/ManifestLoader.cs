using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Reads manifest.xml: &lt;manifest&gt;&lt;resource name type loader location preload
	/// isAssetBundle/&gt;...&lt;/manifest&gt;. It is also the "manifest" type handler, so a resource
	/// of that type names a further manifest, read and merged the same way.
	/// </summary>
	public class ManifestLoader : IManifestLoader, IResourceTypeHandler
	{
		#region Private Members

		private readonly List<IGraphLoader> _graphLoaders = new List<IGraphLoader>();
		private readonly IResourceManager _resourceManager;

		#endregion


		#region Constructor

		public ManifestLoader( IResourceManager resourceManager )
		{
			_resourceManager = resourceManager;
		}

		#endregion


		#region IManifestLoader

		public void AddGraphLoader( IGraphLoader loader )
		{
			_graphLoaders.Add( loader );
		}

		/// <summary>
		/// Every resource entry becomes a definition of the resource manager (preload entries start
		/// loading there); then the graph loaders read their own nodes.
		/// </summary>
		public void LoadManifest( string text )
		{
			IGraphSerializer manifest = new XmlGraphSerializerFactory().CreateSerializer( "manifest", text );
			foreach ( IGraphSerializer node in manifest.GetChildNodes( "resource" ) )
			{
				_resourceManager.AddResourceDefinition( new ResourceDefinition
				{
					name = node.GetAttribute( "name", string.Empty ),
					type = node.GetAttribute( "type", string.Empty ),
					loader = node.GetAttribute( "loader", string.Empty ),
					location = node.GetAttribute( "location", string.Empty ),
					preload = node.GetAttribute( "preload", "false" ) == "true",
					isAssetBundle = node.GetAttribute( "isAssetBundle", "false" ) == "true"
				} );
			}
			foreach ( IGraphLoader loader in _graphLoaders )
			{
				loader.Load( manifest );
			}
		}

		#endregion


		#region IResourceTypeHandler

		/// <summary>
		/// The data is the manifest text: bytes from the CDN, a TextAsset from Resources, or text.
		/// </summary>
		public IEnumerator Handle( ResourceDefinition def, object data )
		{
			byte[] bytes = data as byte[];
			TextAsset asset = data as TextAsset;
			LoadManifest( ( bytes != null ? Encoding.UTF8.GetString( bytes ) : asset != null ? asset.text : (string)data ).TrimStart( '\uFEFF' ) );
			yield return null;
		}

		#endregion
	}
}
