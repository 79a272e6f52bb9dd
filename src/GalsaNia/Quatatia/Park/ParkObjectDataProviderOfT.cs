/*
 * Typed variant of ParkObjectDataProvider: it keeps the same template and data objects that are
 * passed to the base class as TTemplate and TData, so subclasses and callers can reach their
 * specific fields without casting.
 */
namespace GalsaNia.Quatatia.Park
{
    using GalsaNia.Core.Game.Entities;
    using GalsaNia.Quatatia.ValueObjects;

    public class ParkObjectDataProvider<TTemplate, TData> : ParkObjectDataProvider
        where TTemplate : VOParkObjectTemplate
        where TData : VOParkObject
    {
        protected TData data;
        protected TTemplate template;

        protected ParkObjectDataProvider(GameEntity owner, TTemplate template, TData data, GameEntityType type,
            ExecutionBatchManager executionBatchManager)
            : base(owner, template, data, type, executionBatchManager)
        {
            this.template = template;
            this.data = data;
        }

        public TData Data
        {
            get { return data; }
        }

        public TTemplate Template
        {
            get { return template; }
        }
    }
}
