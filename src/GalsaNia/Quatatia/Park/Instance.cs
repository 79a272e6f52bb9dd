using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Paths;

namespace GalsaNia.Quatatia.Park 
{
    /// <summary>
    /// Bundles the managers belonging to one loaded park. Disposing it disposes the entity manager
    /// and the path network.
    /// </summary>
    public class Instance: IDisposable
    {
        [NonSerialized]
        private bool _disposed;
        
        public Instance(IEntityManager entityManager, IParkManager parkManager, IPathManager pathManager, PathNetwork pathNetwork, bool isOwn)
        {
            IsOwn = isOwn;
            EntityManager = entityManager;
            ParkManager = parkManager;
            PathManager = pathManager;
            PathNetwork = pathNetwork;
        }

		public IEntityManager EntityManager { get; private set; }
		public IParkManager ParkManager { get; private set; }
		public IPathManager PathManager { get; private set; }
		public PathNetwork PathNetwork { get; private set; }
        public bool IsOwn { get; private set; }
        
        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	
		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose(bool explicitCall)
		{
			// Makes repeated Dispose calls a no-op.
			if(_disposed)
				return;
			
			// If disposing equals true, dispose all managed
			// and unmanaged resources.
			if(explicitCall)
			{
				((IDisposable)this.EntityManager).Dispose();
				// Runs only on an explicit Dispose. The finalizer path must not touch other
				// managed objects.
				this.PathNetwork.Dispose();
			}
			
			// Set on the finalizer path too, so a late Dispose call does nothing.
			_disposed = true;
		}
		
		~Instance()
		{
			Dispose(false);
		}
    }
}
