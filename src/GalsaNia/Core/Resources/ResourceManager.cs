using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Keeps the resource definitions by name, the loaders by name and the type handlers by type.
	/// Loading a definition hands it to its loader with its type handler attached.
	/// </summary>
	public class ResourceManager : IResourceManager
	{
		#region Private Members

		private readonly Dictionary<string, ResourceDefinition> _definitions = new Dictionary<string, ResourceDefinition>();
		private readonly Dictionary<string, IResourceTypeHandler> _handlers = new Dictionary<string, IResourceTypeHandler>();
		private readonly Dictionary<string, IResourceLoader> _loaders = new Dictionary<string, IResourceLoader>();
		private readonly List<ResourceDefinition> _preloads = new List<ResourceDefinition>();

		#endregion


		#region IResourceManager

		public bool IsPreloadDone
		{
			get { return _preloads.TrueForAll( def => def.state == ResourceState.Loaded ); }
		}

		public void AddResourceLoader( string name, IResourceLoader loader )
		{
			_loaders[name] = loader;
		}

		public void AddResourceTypeHandler( string type, IResourceTypeHandler handler )
		{
			_handlers[type] = handler;
		}

		/// <summary>
		/// A later definition of the same name replaces the earlier one.
		/// </summary>
		public void AddResourceDefinition( ResourceDefinition def )
		{
			_definitions[def.name] = def;
			if ( def.preload )
			{
				_preloads.Add( def );
				Load( def );
			}
		}

		public void LoadResource( string name )
		{
			ResourceDefinition def;
			if ( _definitions.TryGetValue( name, out def ) )
			{
				Load( def );
			}
		}

		#endregion


		#region Private

		/// <summary>
		/// A definition whose loader or type handler is not registered cannot load; it is logged.
		/// </summary>
		private void Load( ResourceDefinition def )
		{
			IResourceLoader loader;
			if ( !_loaders.TryGetValue( def.loader ?? string.Empty, out loader ) || !_handlers.TryGetValue( def.type ?? string.Empty, out def.typeHandler ) )
			{
				Debug.LogWarning( "[Resource] No loader or type handler for " + def.name + " (" + def.loader + ", " + def.type + ")" );
				return;
			}
			loader.LoadResource( def );
		}

		#endregion
	}
}
