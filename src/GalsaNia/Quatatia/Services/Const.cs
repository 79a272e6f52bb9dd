/*
 * Static shortcuts that fetch the game constants service from the service locator on every call.
 * One reads a constant's number; the other checks whether the constant exists.
 */
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Services
{
    public static class Const
    {
        public static float Get(string key)
        {
            return ServiceLocator.Instance.GetService<IGameConstants>().GetNumber(key);
        }

        public static bool Has(string key)
        {
            return ServiceLocator.Instance.GetService<IGameConstants>().HasConstant(key);
        }
    }
}
