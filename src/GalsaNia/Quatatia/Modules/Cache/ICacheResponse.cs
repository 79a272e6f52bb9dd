/*
 * Defines a cached response that carries a checksum and whether it matched.
 */
namespace GalsaNia.Quatatia.Modules.Cache
{
	public interface ICacheResponse
	{
		bool ChecksumMatches { get; set; }

		string Checksum { get; set; }
	}
}
