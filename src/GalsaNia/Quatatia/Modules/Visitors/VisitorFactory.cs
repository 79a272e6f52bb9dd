/*
 * A character factory whose agent modules pair a new ParkVisitorBehaviour with a StrollBehaviour
 * on the given path network. Every visitor shares the job provider registry and influence map
 * supplied once at construction.
 */
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Paths;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Quatatia.Modules.Visitors
{
    public class VisitorFactory : CharacterFactory
    {
        private IJobProviderRegistry _jobProviderRegistry;

        private IInfluenceMap _influenceMap;

        public VisitorFactory(IInstanceManager instanceManager, IJobProviderRegistry jobProviderRegistry, IInfluenceMap influenceMap)
            : base(instanceManager)
        {
            _jobProviderRegistry = jobProviderRegistry;
            _influenceMap = influenceMap;
        }

        protected override AgentModule CreateAgentModule(string id, PathNetwork pathNetwork)
        {
            // A new visitor behaviour per agent keeps needs and happiness separate for each
            // visitor. The bubble component finds this behaviour by type, not by its position in
            // the array.
            return new AgentModule(new IAgentBehaviour[]{
                new ParkVisitorBehaviour(_jobProviderRegistry, _influenceMap),
                new StrollBehaviour(pathNetwork)
            });
        } 
    }
}
