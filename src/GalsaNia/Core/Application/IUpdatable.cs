namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Something driven by the shared updater. SetUpdater is where it adds itself; TimedUpdate
	/// returns false to be removed.
	/// </summary>
	public interface IUpdatable
	{
		void SetUpdater( IUpdater updater );

		bool TimedUpdate( float dtime );
	}
}
