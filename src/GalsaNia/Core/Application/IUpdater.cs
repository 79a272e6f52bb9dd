namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Calls TimedUpdate of every added updatable on each Update (Bootstrap calls Update once per
	/// frame with the frame time).
	/// </summary>
	public interface IUpdater
	{
		void AddUpdatable( IUpdatable updatable );

		void RemoveUpdatable( IUpdatable updatable );

		void Update( float deltaT );
	}
}
