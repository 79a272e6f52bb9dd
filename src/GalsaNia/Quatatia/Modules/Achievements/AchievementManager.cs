using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Achievements.DataTransfer;
using GalsaNia.Quatatia.Modules.Achievements.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Statistics.Messages;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	/// <summary>
	/// Follows the statistic counters of the achievements (catalog and reached levels seeded by the
	/// start data): when a counter passes a level's target, the level is stored on the server and
	/// announced with AchievementReachedMessage.
	/// </summary>
	public class AchievementManager : InitializableService, IAchievementManager
	{
		private readonly AchievementService _service;
		private readonly IStatistics _statistics;
		private List<VOAchievement> _achievements;
		private GetUserAchievementsResponse _levels;

		public AchievementManager(IMessageBus bus, AchievementService service, IStatistics statistics) : base(bus)
		{
			_service = service;
			_statistics = statistics;
			_service.getAchievements.OnComplete += OnAchievementsReceived;
			_service.getUserAchievements.OnComplete += OnUserAchievementsReceived;
			bus.Subscribe<StatisticChangedMessage>(OnStatisticChanged);
		}

		public IEnumerable<VOAchievement> Achievements
		{
			get { return _achievements ?? Enumerable.Empty<VOAchievement>(); }
		}

		public int GetLevel(int achievementId)
		{
			int level;
			return _levels != null && _levels.TryGetValue(achievementId, out level) ? level : 0;
		}

		/// <summary>
		/// After the statistics are loaded.
		/// </summary>
		public override InitPriority Priority
		{
			get { return InitPriority.Game; }
		}

		protected override void InitializeSelf()
		{
			_service.GetAchievements();
			_service.GetUserAchievements();
		}

		/// <summary>
		/// A restart may log in another player: his levels are read again.
		/// </summary>
		protected override void DeInitializeSelf()
		{
			_achievements = null;
			_levels = null;
		}

		private void OnAchievementsReceived(List<VOAchievement> achievements)
		{
			_achievements = achievements ?? new List<VOAchievement>();
			CheckAll();
		}

		private void OnUserAchievementsReceived(GetUserAchievementsResponse levels)
		{
			_levels = levels ?? new GetUserAchievementsResponse();
			CheckAll();
		}

		/// <summary>
		/// Once the catalog and the reached levels are both known: counters may have risen since.
		/// </summary>
		private void CheckAll()
		{
			if (_achievements == null || _levels == null)
			{
				return;
			}
			foreach (VOAchievement achievement in _achievements)
			{
				Check(achievement, _statistics.GetStat(achievement.Stat));
			}
			IsInitializedSelf = true;
		}

		private void OnStatisticChanged(StatisticChangedMessage message)
		{
			if (_achievements == null || _levels == null)
			{
				return;
			}
			foreach (VOAchievement achievement in _achievements.Where(each => each.Stat == message.Name))
			{
				Check(achievement, message.Value);
			}
		}

		private void Check(VOAchievement achievement, float value)
		{
			int level = achievement.Targets == null ? 0 : achievement.Targets.Count(target => value >= target);
			if (level > GetLevel(achievement.Id))
			{
				_levels[achievement.Id] = level;
				_service.ReachAchievement(achievement.Id, level);
				_bus.Publish(new AchievementReachedMessage(this, achievement, level));
			}
		}
	}
}
