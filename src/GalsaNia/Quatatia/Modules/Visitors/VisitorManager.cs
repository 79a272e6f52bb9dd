/*
 * Keeps the park's visitor population in line with the simulation's target count and ranks
 * visitors by happiness and needs. Each AdvanceSimulation call stores the latest ParkState,
 * updates the visitor statistics, then reassigns need bubbles and relative happiness across all
 * need providers. UpdateSimulation then spawns or removes visitors toward the capped target.
 * Spawning and removal add or remove the visitor's INeedProvider behaviours in _needProviders, so
 * bubbles and rankings always cover live visitors only. Nothing spawns until a ParkMessage has
 * arrived, and a DeInitializeApplicationMessage clears all tracked state.
 */
#region Using Directives

using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Moods;
using GalsaNia.Quatatia.Modules.Needs;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Actions;
using GalsaNia.Quatatia.Modules.Tasks.Progress;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Quatatia.Modules.Settings;

#endregion

namespace GalsaNia.Quatatia.Modules.Visitors
{
    public class VisitorManager : ITaskHandler, ISimulationListener
    {
        public const string STATISTIC_VISITORS_AT_ONCE = "visitors_at_once";

        private const int MaxVisitors = 40;
        private const int MinVisitors = 20;

        /// <summary>
        /// Caps only how many visitors one UpdateSimulation call adds; removals are not capped.
        /// </summary>
        private const int MaxParallelSpawns = 3;

        /// <summary>
        /// Picked uniformly by GetGameObjectId; the substrings "woman", "man", "girl" and "boy" in
        /// these ids decide which demographic counter changes.
        /// </summary>
        public static readonly string[] gameObjectIds = new[]
        {
            "visitor.boy",
            "visitor.girl",
            "visitor.man",
            "visitor.woman",
            "visitor.grandpa",
            "visitor.grandma"
        };

        /// <summary>
        /// Last target from ParkState; it starts at 0, so UpdateSimulation cannot spawn before the
        /// first AdvanceSimulation has set _currentState, which UpdateAllNeeds reads.
        /// </summary>
        int _targetVisitorCount;

        VisitorFactory _visitorFactory;
        private bool _parkReady;
        private IMessageBus _messageBus;
        private readonly IInstanceManager _instanceManager;
        private ParkState _currentState;
        private IStatistics _statistics;
        private ISettingsManager _settings;

        /// <summary>
        /// Holds the previous target count, not the number of live entities; UpdateSimulation
        /// compares against it to detect a rising target.
        /// </summary>
        private int _currentVisitors;
        private Dictionary<string, ITaskStat> _taskStats;

        public int ChildCount { get; set; }

        public int MenCount { get; set; }

        public int WomenCount { get; set; }

        public int ElderCount { get; set; }
        
        /// <summary>
        /// Ordered oldest first, because SpawnVisitor appends and DeSpawnVisitor removes index 0.
        /// </summary>
        private List<GameEntity> _visitorEntities = new List<GameEntity>();
        private List<INeedProvider> _needProviders = new List<INeedProvider>();

        Random _random = new Random();

        public int VisitorCap
        {
            get
            {
                // VisitorCapLevel None gives 0 and Medium gives MinVisitors (20); every other
                // level gives MaxVisitors (40).
                if (_settings.Settings.VisitorCapLevel == global::GalsaNia.Quatatia.Modules.Settings.VisitorCap.None)
                    return 0;

                if (_settings.Settings.VisitorCapLevel == global::GalsaNia.Quatatia.Modules.Settings.VisitorCap.Medium)
                    return MinVisitors;

                return MaxVisitors;
            }
        }

        public VisitorManager(IMessageBus messageBus, IInstanceManager instanceManager, ParkSimulator parkSimulator,
            VisitorFactory visitorFactory, IStatistics statistics, ISettingsManager settings, ITaskFactory taskFactory)
        {
            _messageBus = messageBus;
            _instanceManager = instanceManager;
            // Registers the listener before the factory, settings and statistics fields are
            // assigned, so their values depend on when the simulator first calls back.
            parkSimulator.RegisterSimulationListener(this);
            _visitorFactory = visitorFactory;
            _settings = settings;
            _statistics = statistics;

            _messageBus.Subscribe<ParkMessage>(OnParkMessage);
            _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeMessage);

            // Builds _taskStats before the manager is registered as a task handler, so the
            // dictionary already exists when the factory holds this handler.
            InitTaskStats();

            taskFactory.RegisterTaskHandler(this);
        }

        private void OnParkMessage(ParkMessage message)
        {
            // Any ParkMessage marks the park ready, which lets SpawnVisitor and DeSpawnVisitor
            // act.
            _parkReady = true;
        }

        private void OnDeInitializeMessage(DeInitializeApplicationMessage message)
        {
            // Resetting _currentVisitors to 0 means the first UpdateSimulation after
            // re-initialisation publishes VisitorEnteredMessage if the target is positive.
            _parkReady = false;
            _currentVisitors = 0;
            _visitorEntities.Clear();
            _needProviders.Clear();
        }

        public void AdvanceSimulation(ParkState state)
        {
            // The stat only ever rises: it is written only when the new target is above the stored
            // peak.
            if (_statistics.GetStat(STATISTIC_VISITORS_AT_ONCE) < state.TargetVisitorCount)
            {
                _statistics.SetStat(STATISTIC_VISITORS_AT_ONCE, state.TargetVisitorCount);
            }

            _targetVisitorCount = state.TargetVisitorCount;
            _currentState = state;
            UpdateAllNeeds();
            UpdateRelativeHappiness();
            // The "visitors" statistic is a running total, fed by the new_visitors field of each
            // state.
            _statistics.IncrementStat("visitors", state.ParkStateData.new_visitors);
        }

        /// <summary>
        /// Scales the state's sad, neutral and happy counts by providers per visitor, then sorts
        /// providers from least to most happy and labels them by position. Example: 10 providers
        /// and 10 visitors give a factor of 1; SadCount 2, NeutralCount 3 and HappyCount 4 give
        /// thresholds 1, 4 and 8. Indexes 0–1 become SAD, 2–4 NEUTRAL, 5–8 HAPPY and 9 VERY_HAPPY.
        /// Ceiling rounds fractional counts up, so a partial share still claims a slot. The method
        /// returns the provider that was at index 0 before sorting, or null when there is none.
        /// </summary>
        private INeedProvider UpdateRelativeHappiness()
        {
            INeedProvider first = _needProviders.Count > 0 ? _needProviders[0] : null;

            var totalProviders = _needProviders.Count;
            // With no visitor entities the factor is 0 and every count becomes 0, so all providers
            // end up VERY_HAPPY.
            float nonBubblingProviders = _visitorEntities.Count > 0
                ? (float) totalProviders/_visitorEntities.Count
                : 0f;

            var roundedNegativeHappyness = (int) Math.Ceiling(_currentState.SadCount*nonBubblingProviders);
            var roundedNeutralHappyness = (int) Math.Ceiling(_currentState.NeutralCount*nonBubblingProviders);
            var roundedHappyHappyness = (int) Math.Ceiling(_currentState.HappyCount*nonBubblingProviders);

            _needProviders.Sort(compareHappyness);

            var bias = roundedNegativeHappyness - 1;
            var neutralBias = bias + roundedNeutralHappyness;
            var happyBias = neutralBias + roundedHappyHappyness;

            for (int i = 0; i < _needProviders.Count; i++)
            {
                var each = _needProviders[i];
                if (i <= bias)
                {
                    each.RelativeHappyness = Happyness.SAD;
                }
                else if (i <= neutralBias)
                {
                    each.RelativeHappyness = Happyness.NEUTRAL;
                }
                else if (i <= happyBias)
                {
                    each.RelativeHappyness = Happyness.HAPPY;
                }
                else
                {
                    each.RelativeHappyness = Happyness.VERY_HAPPY;
                }
            }

            return first;
        }

        /// <summary>
        /// Ascending order, so the least happy provider sorts to index 0.
        /// </summary>
        private int compareHappyness(INeedProvider a, INeedProvider b)
        {
            if (a.GetHappyness() > b.GetHappyness())
            {
                return 1;
            }
            if (a.GetHappyness() < b.GetHappyness())
            {
                return -1;
            } 
            return 0;
        }

        private void UpdateAllNeeds()
        {
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Souvenirs);
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Wastebins);
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Toilets);
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Food);
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Enclosures);
            UpdateNeed(global::GalsaNia.Quatatia.Modules.Jobs.JobType.Decorations);
        }

        /// <summary>
        /// Moves at most one provider per call toward the count that the state wants to bubble this
        /// need, so a large gap closes over several updates. When the counts are equal, nothing
        /// changes.
        /// </summary>
        private void UpdateNeed(Jobs.JobType need)
        {
            int bubbleNeedCount = _currentState.GetNormalizedNeedCount(need, _needProviders.Count);
            int bubbledVisitors = CountBubbledVisitors(need);
            INeedProvider provider;
            if (bubbledVisitors < bubbleNeedCount)
            {
                // Only providers without a target need are candidates, so one visitor never takes
                // a second bubble here.
                provider = GetMostNeedyProvider(need, true);
                if (provider != null)
                {
                    provider.BubbleNeed = need;
                }
            }
            if (bubbledVisitors > bubbleNeedCount)
            {
                // Picks the neediest provider among those bubbling this need, so only this need's
                // bubble is cleared.
                provider = _needProviders.Where(p => p.BubbleNeed == need)
                    .OrderByDescending(p => p.GetNeedValue(need)).FirstOrDefault();
                if (provider != null)
                {
                    provider.BubbleNeed = null;
                }
            }
        }

        public AgentModule GetMostNeedyVisitor(Jobs.JobType need, bool ignoreBubbled)
        {
            var needProvider = GetMostNeedyProvider(need, ignoreBubbled);

            return needProvider != null ? needProvider.Owner.GetModule<AgentModule>() : null;
        }

        /// <summary>
        /// Linear scan for the highest need value. The strict comparison keeps the first provider
        /// on ties, and the -1 start lets a provider with value 0 win. Returns null when the list
        /// is empty or every provider is skipped.
        /// </summary>
        private INeedProvider GetMostNeedyProvider(Jobs.JobType need, bool ignoreBubbled)
        {
            float highestDemand = -1;
            INeedProvider mostNeeding = null;
            foreach (var provider in _needProviders)
            {
                if (ignoreBubbled && provider.HasTargetNeed())
                {
                    continue;
                }

                float currValue = provider.GetNeedValue(need);
                if (currValue > highestDemand)
                {
                    highestDemand = currValue;
                    mostNeeding = provider;
                }
            }
            return mostNeeding;
        }

        private int CountBubbledVisitors(Jobs.JobType need)
        {
            int numVisitorsBubblingNeed = 0;
            foreach (var provider in _needProviders)
            {
                if (provider.BubbleNeed == need)
                {
                    numVisitorsBubblingNeed++;
                }
            }
            return numVisitorsBubblingNeed;
        }

        public void UpdateSimulation()
        {
            // Example: target 50, cap 40 and 10 visitors give 30, which is clamped to 3 spawns.
            // Target 5 with 12 visitors gives -7, so all 7 extra visitors are removed in this one
            // call.
            int deltaVisitors = Math.Min(_targetVisitorCount, VisitorCap) - _visitorEntities.Count;
            deltaVisitors = Math.Min(deltaVisitors, MaxParallelSpawns);

            if (deltaVisitors > 0)
            {
                for (int i = 0; i < deltaVisitors; i++)
                {
                    SpawnVisitor();
                }
            }
            else
            {
                for (int i = 0; i < Math.Abs(deltaVisitors); i++)
                {
                    DeSpawnVisitor();
                }
            }

            // Publishes only when the target rose since the previous call, whether or not a
            // visitor actually spawned.
            if (_targetVisitorCount - _currentVisitors > 0)
            {
                _messageBus.Publish(new VisitorEnteredMessage(this));
            }

            _currentVisitors = _targetVisitorCount;
        }

        /// <summary>
        /// Removes the oldest visitor. The sprite checks must test "woman" before "man", because
        /// "woman" contains "man". Names such as grandpa and grandma match none of the checks and
        /// fall through to the elder count.
        /// </summary>
        private void DeSpawnVisitor()
        {
            if (!_parkReady)
            {
                return;
            }
            GameEntity entity = _visitorEntities[0];

            if (entity.Renderer.SpriteName.Contains("woman"))
            {
                WomenCount--;
            }
            else if (entity.Renderer.SpriteName.Contains("man"))
            {
                MenCount--;
            }
            else if (entity.Renderer.SpriteName.Contains("girl") || entity.Renderer.SpriteName.Contains("boy"))
            {
                ChildCount--;
            }
            else //elder
            {
                ElderCount--;
            }

            AgentModule agentModule = entity.GetModule<AgentModule>();
            foreach (var agentBehaviour in agentModule.Behaviours)
            {
                if (agentBehaviour is INeedProvider)
                {
                    // Providers are removed before UpdateAllNeeds runs, so the leaving visitor's
                    // bubbles no longer count toward the need totals.
                    _needProviders.Remove(agentBehaviour as INeedProvider);
                }
            }
            UpdateAllNeeds();

            _instanceManager.Own.EntityManager.RemoveEntity(entity);
            _visitorEntities.Remove(entity);
        }

        private void SpawnVisitor()
        {
            if (!_parkReady)
            {
                return;
            }

            // Returns before GetGameObjectId when no path cell exists, so the demographic counters
            // change only when an entity is actually created.
            if (_instanceManager.Own.PathNetwork.GetRandomCell() == null)
            {
                return;
            }

            GameEntity entity = _visitorFactory.CreateEntity(GetGameObjectId(), _instanceManager.Own.PathNetwork);
            _instanceManager.Own.EntityManager.AddEntity(entity);
            _visitorFactory.MoveCharacterToRandomPathCell(entity);
            _visitorEntities.Add(entity);

            AgentModule agentModule = entity.GetModule<AgentModule>();
            foreach (var agentBehaviour in agentModule.Behaviours)
            {
                if (agentBehaviour is INeedProvider)
                {
                    // Each INeedProvider behaviour of the new visitor joins the pool that receives
                    // bubbles and happiness rankings.
                    _needProviders.Add(agentBehaviour as INeedProvider);
                }
            }
            UpdateAllNeeds();
        }

        private string GetGameObjectId()
        {
            string chosenID = gameObjectIds[_random.Next(gameObjectIds.Length)];

            // "woman" is tested before "man" for the same substring reason as in DeSpawnVisitor.
            if (chosenID.Contains("woman"))
            {
                WomenCount++;
            }
            else if (chosenID.Contains("man"))
            {
                MenCount++;
            }
            else if (chosenID.Contains("girl") || chosenID.Contains("boy"))
            {
                ChildCount++;
            }
            else //elder
            {
                ElderCount++;
            }

            return chosenID;
        }

        public int VisitorCount
        {
            get { return _visitorEntities.Count; }
        }

        /// <summary>
        /// Unknown task types return null. Known types become a counting task whose progress reads
        /// the mapped statistic and which re-checks whenever that statistic changes.
        /// </summary>
        public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
        {
            ITask iTask = null;

            if (_taskStats.ContainsKey(taskType))
            {
                ITaskStat info = _taskStats[taskType];

                iTask = new CountingTask(target, startCount, startProgress, new StatisticTaskProgress(_statistics, info.StatField));
                iTask.AddTrigger(new StatisticChangedTrigger(_messageBus, info.StatField));
            }

            return iTask;
        }

        public ITaskAction CreateTaskAction(string taskType, string[] param)
        {
            return null;
        }

        /// <summary>
        /// Only the two built-in task types get the visitor icon; types added through AddTaskStat
        /// get no icon here.
        /// </summary>
        public void CreateImageProvider(ITask iTask, string taskType, string[] param)
        {
            if (taskType == "visitorsonce" || taskType == "visitorstotal")
            {
                iTask.IconProvider = new TaskIconProvider.TaskIconImageProvider("visitor_icon");
            }
        }

        private void InitTaskStats()
        {
            // ToDictionary throws on duplicate task types, so each entry here needs a distinct
            // TaskType.
            _taskStats = new ITaskStat[]
                {
                    new TaskStat("visitorsonce", STATISTIC_VISITORS_AT_ONCE),
                    new TaskStat("visitorstotal", "visitors"),
                }.ToDictionary(each => each.TaskType);
        }

        /// <summary>
        /// The first registration of a task type wins; later stats with the same type, including
        /// the built-in ones, are ignored.
        /// </summary>
        public void AddTaskStat(ITaskStat stat)
        {
            if (!_taskStats.ContainsKey(stat.TaskType))
            {
                _taskStats.Add(stat.TaskType, stat);
            }
        }
    }
}
