namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Names the entity's kind (a GameEntityType string such as "animals").
	/// </summary>
	public interface ITemplateNameProviderModule
	{
		string TemplateName { get; }
	}
}
