using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// A friend of the player as the friend list shows it. Id is the friendship, UserId the friend's
	/// account (and park); the job counts are the player's jobs in the friend's park today.
	/// </summary>
	public interface IFriend
	{
		int Id { get; }

		int UserId { get; }

		string Name { get; }

		string Note { get; }

		int Level { get; }

		int ZooSize { get; }

		int AvatarId { get; }

		int JobsDone { get; set; }

		int JobsOpen { get; set; }

		int GetAnimalCount(CardRarity rarity);

		int GetBabyCount();
	}
}
