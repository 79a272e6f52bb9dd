/*
 * Models a park visitor as six clamped needs that drive which jobs it picks and how happy it is.
 * On each new cell, needs rise by a fixed step, fall by the local influence for their job type,
 * turn into job probabilities, and set happiness to one minus the largest need. When a job
 * finishes, its need and probability drop to zero and a matching bubble wish is cleared. Any
 * pending change in relative happiness then queues a cheer or annoyed animation and publishes
 * MoodChanged on the bus.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Moods;
using GalsaNia.Quatatia.Modules.Needs;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Paths;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Visitors
{

	public class ParkVisitorBehaviour : JobBehaviour, IGameEntityModule, INeedProvider
	{
        /// <summary>
        /// Raised in the constructor and lowered in the finalizer, so it counts instances the
        /// garbage collector has not yet finalized, including ones no longer in use.
        /// </summary>
        public static int InstanceCount;
        /// <summary>
        /// Null means no pending wish. OnJobDone clears it when a job of the same type finishes,
        /// and the bubble component shows a sprite only while it is non-null.
        /// </summary>
        public JobType BubbleNeed { get; set;  }

        public float GetHappyness()
        {
            return this._happyness;
        }
        
		protected class Need
		{
            public Need(float changePerStep, float passByModifier, JobType jobType)
            {
	            ChangePerStep = changePerStep;
                PassByModifier = passByModifier;
                JobType = jobType;
            }

            public float ChangePerStep { get; private set; }
            public float PassByModifier { get; private set; }

            private float _current;

            public float Current { 
                get
                {
                    return _current;
                }
                
                set
                {
                    // Clamps to [0, 1], so 0.98 + 0.03 stores 1 and 0.1 - 0.3 stores 0.
                    value = Math.Min(1, Math.Max(0.0f, value));
                    _current = value;
                }
            }

            public JobType JobType { get; private set; }
		}

		JobPossiblity[] _jobPossiblities;

        Dictionary<JobType, Need> _needs = new Dictionary<JobType, Need>();

        float _happyness;

        IInfluenceMap _influenceMap;

        private Cell _currentCell;

        public Cell CurrentCell { get { return _currentCell; } }

        private Happyness _relativeHappyness = Happyness.HAPPY;

        public Happyness RelativeHappyness {
            get {
                return _relativeHappyness;
            }
            set {

                // The previous value is kept only on a real change, so _oldRelativeHappyness holds
                // the last distinct value until UpdateRelativeHappyness catches up.
                if (_relativeHappyness != value) {
                    _oldRelativeHappyness = _relativeHappyness;
                    _relativeHappyness = value;
                }
            }
        }

        Happyness _oldRelativeHappyness = Happyness.HAPPY;

        public ParkVisitorBehaviour(IJobProviderRegistry jobProviderRegistry, IInfluenceMap influence)
            : base(jobProviderRegistry)
        {
            // Every entry starts at probability 1 until the first cell change recomputes it. Each
            // jobType here needs a key in _needs, or the probability update throws.
            _jobPossiblities = new JobPossiblity[]{
                new JobPossiblity{jobType=JobType.Food, animationName="warten",probability=1},
                new JobPossiblity{jobType=JobType.Enclosures, animationName="warten",probability=1},
                new JobPossiblity{jobType=JobType.Decorations, animationName="warten",probability=1},
                new JobPossiblity{jobType=JobType.Souvenirs, animationName="warten",probability=1}, 
                new JobPossiblity{jobType=JobType.Toilets, animationName="warten",probability=1}, 
                new JobPossiblity{jobType=JobType.Wastebins, animationName="warten",probability=1}, 
            };
            
            _needs = new Dictionary<JobType, Need>();
            // Food rises 0.03 per cell and has a pass-by modifier of 0, so nearby influence never
            // lowers it and only a finished job resets it. Enclosures rises fastest, at 0.1 per
            // cell.
            _needs[JobType.Food] = new Need(changePerStep: 0.03f, passByModifier: 0.0f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Food);
            _needs[JobType.Enclosures] = new Need(changePerStep: 0.1f, passByModifier: 0.05f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Enclosures);
            _needs[JobType.Decorations] = new Need(changePerStep: 0.03f, passByModifier: 0.3f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Decorations);
            _needs[JobType.Souvenirs] = new Need(changePerStep: 0.03f, passByModifier: 0.0f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Souvenirs);
            _needs[JobType.Toilets] = new Need(changePerStep: 0.03f, passByModifier: 0.0f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Toilets);
            _needs[JobType.Wastebins] = new Need(changePerStep: 0.03f, passByModifier: 0.3f, jobType: GalsaNia.Quatatia.Modules.Jobs.JobType.Wastebins);

            _influenceMap = influence;

            ParkVisitorBehaviour.InstanceCount++;
        }

        ~ParkVisitorBehaviour()
        {
            ParkVisitorBehaviour.InstanceCount--;
        }
        
        public bool HasTargetNeed()
        {
            return BubbleNeed != null;
        }

        /// <summary>
        /// Order matters here. Probabilities and happiness are derived from the needs after both
        /// the rise and the influence reduction have been applied.
        /// </summary>
        protected override void OnNewCell(GameEntity owner, Cell currentCell)
        {
            _currentCell = currentCell;
            RaiseNeeds();
            ApplyLocalInfluence(currentCell);
            AdjustJobPossiblityProbabilities();
            UpdateHappyness();
        }

        private void AdjustJobPossiblityProbabilities()
        {
            foreach(JobPossiblity possibilitiy in _jobPossiblities)
            {
                // Squaring makes low needs rarely chosen: a need of 0.5 gives 0.25 and 0.9 gives
                // 0.81.
                possibilitiy.probability = (float)Math.Pow(_needs[possibilitiy.jobType].Current, 2);
            }
        }

        private void RaiseNeeds()
        {
            foreach (Need need in _needs.Values)
            {
                need.Current += need.ChangePerStep;
            }
            
        }

        private void ApplyLocalInfluence(Cell cell)
        {
            IInfluenceData influence = _influenceMap.GetInfluence(cell);
            foreach (Need need in _needs.Values)
            {
                // With Decorations at 0.6 and an influence of 1, the need becomes 0.6 - 0.3 * 1 =
                // 0.3, and the setter clamps it at 0.
                need.Current -= need.PassByModifier * influence.GetInfluence(need.JobType); 
            }
        }

        private void UpdateHappyness()
        {
            // Happiness is one minus the largest need: needs of 0.2, 0.7 and 0.1 give 0.3.
            _happyness = 1;
            foreach(Need need in _needs.Values)
            {
                _happyness = Math.Min(_happyness,1-need.Current);
            }
        }

        protected override IEnumerable<JobPossiblity> GetPossibilities()
        {
            return _jobPossiblities;
        }

        protected override void OnJobDone(JobType jobType)
        {
            foreach (var possibilitiy in _jobPossiblities)
            {
                if (possibilitiy.jobType == jobType)
                {
                    // The probability stays at zero until the next OnNewCell recomputes it from
                    // the reset need.
                    possibilitiy.probability = 0;
                }
            }

            ResetNeed(jobType);

            if (jobType == BubbleNeed)
            {
                BubbleNeed = null;
            }

            // This is the only caller shown, so a change made through RelativeHappyness is acted
            // on only when a job finishes, not on cell changes.
            UpdateRelativeHappyness();
        }

        public void ResetNeed(JobType jobType)
        {
            _needs[jobType].Current = 0;
        }

        private bool UpdateRelativeHappyness()
        {
            if (_relativeHappyness != _oldRelativeHappyness)
            {
                // Direction comes from the underlying ordering of the Happyness enum. Cell (0,0)
                // is passed as the target of the animation job.
                if (_relativeHappyness > _oldRelativeHappyness)
                {
                    _unqueuedJobs.Enqueue(new Agents.SpecialAnimationJob("freuen", Cell.GetCell(0, 0)));
                }
                if (_relativeHappyness < _oldRelativeHappyness)
                {
                    _unqueuedJobs.Enqueue(new Agents.SpecialAnimationJob("aergern", Cell.GetCell(0, 0)));
                }
                SpawnSmiley(_oldRelativeHappyness, _relativeHappyness);
                // Marks the change as handled, so the next call returns false until the setter
                // records another change.
                _oldRelativeHappyness = _relativeHappyness;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The check is repeated here so that direct callers passing equal values publish nothing.
        /// </summary>
        public void SpawnSmiley(Happyness oldRelativeHappyness, Happyness relativeHappyness)
        {
            if (oldRelativeHappyness != relativeHappyness)
            {
             
                // Send Message MoodChanged
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new MoodChanged(this, oldRelativeHappyness, relativeHappyness, _currentCell));
            }
        }

        /// <summary>
        /// Throws for any job type outside the six keys filled in by the constructor.
        /// </summary>
        public float GetNeedValue(JobType need)
        {
            return _needs[need].Current;
        }

        public int Age { get; set; }

        /// <summary>
        /// Reads Owner, which must be assigned before either location getter is called.
        /// </summary>
        public float GetYLocation() {
            return Owner.Spatial.Y;
        }

        public float GetXLocation() {
           return Owner.Spatial.X;
        }

        public GameEntity Owner { get; set; }
    }
}
