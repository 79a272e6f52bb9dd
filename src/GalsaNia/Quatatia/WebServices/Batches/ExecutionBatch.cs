namespace Galsania.Quatatia.WebServices.Batches
{
    using System;
    using System.Collections.Generic;
    using Galsania.Quatatia.WebServices.DataTransfer;
    using GalsaNia.Quatatia.Input.Scripts;
    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.WebServices;

    /// <summary>
    /// Collects player actions and sends them in one server call once the count reaches the batch
    /// size; only one batch is in flight at a time.
    /// </summary>
    public class ExecutionBatch
    {
        /// <summary>
        /// The current batch which is being accumulated.
        /// </summary>
        private List<ExecutionBatchEntry> _queuedBatch;

        /// <summary>
        /// The current batch which is being executed atm.
        /// </summary>
        public List<ExecutionBatchEntry> ExecutingBatch;

        /// <summary>
        /// Called with the batch and its server payload; it must be set before Execute runs with
        /// queued entries.
        /// </summary>
        public ExecutionBatch.VoidDelegate ExecutionDelegate;

        private int _batchSize;

        private bool _paused;

        public readonly string Id;

        /// <summary>
        /// size is the entry count that triggers sending; 0 or 1 sends on every added entry.
        /// </summary>
        public ExecutionBatch(int size, string id)
        {
            _batchSize = size;
            Id = id;
        }

        /// <summary>
        /// Adds the batch action, described by the given information..
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="cellX">Cell x.</param>
        /// <param name="cellY">Cell y.</param>
        /// <param name="data">Data which specifies the action to be executed.</param>
        /// <param name="placement">Input mode used in the client. Necessary for some comparability check on the client. This input mode is not send to the server..</param>
        public void AddBatchActionForEntity(IExecutionBatchTarget target, int cellX, int cellY,
            Dictionary<string, object> data, IPlacementInputMode placement = null)
        {
            var entry = new ExecutionBatchEntry();
            entry.Target = target;
            entry.CellX = cellX;
            entry.CellY = cellY;
            entry.Data = data;
            entry.UseMultipleDataInstances = false;
            entry.Placement = placement;
            AddBatchAction(entry);
        }

        /// <summary>
        /// Groups every instance with the same action into one entry, so a batch entry can hold
        /// many targets.
        /// </summary>
        public void AddEntityToMultiBatchAction(IExecutionBatchTarget target, string action, int id, Dictionary<string, object>data)
        {
            if (_queuedBatch == null)
            {
                InitQueuedBatch();
            }
            
            // A null data gets a fresh dictionary so the id can still be added.
            if (data == null)
            {
                data = new Dictionary<string, object>();
            }

            // Dictionary.Add throws when data already holds an "id" key.
            data.Add("id", id);
            bool found = false;
            // Matching is by action only; Target and cell of later calls are dropped and the first
            // entry's values are kept.
            foreach (var entry in _queuedBatch)
            {
                if (entry.Action == action)
                {
                    entry.DataInstances.Add(data);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                var newEntry = new ExecutionBatchEntry();
                newEntry.Target = target;
                // The cell is taken from the entity's current position when the entry is created.
                newEntry.CellX = target.GetEntity().Spatial.Cell.X;
                newEntry.CellY = target.GetEntity().Spatial.Cell.Y;
                newEntry.Action = action;
                newEntry.UseMultipleDataInstances = true;
                newEntry.DataInstances = new List<Dictionary<string, object>>();
                newEntry.DataInstances.Add(data);
                _queuedBatch.Add(newEntry);
            }

            // A grouped instance does not add an entry, so it never moves the batch toward its
            // size.
            CheckExecutionBatch();
        }

        public void AddBatchAction(ExecutionBatchEntry newEntry)
        {

            if (_queuedBatch == null)
            {
                InitQueuedBatch();
            }
            _queuedBatch.Add(newEntry);
            CheckExecutionBatch();
        }

        /// <summary>
        /// Does nothing while a batch is still executing; queued entries wait until Reset.
        /// </summary>
        public void Execute()
        {
            if (ExecutingBatch == null && _queuedBatch != null && _queuedBatch.Count > 0)
            {
                // Moves the queue into flight and clears it, so new actions start a new list.
                ExecutingBatch = _queuedBatch;
                _queuedBatch = null;
                var batchData = new List<Dictionary<string, object>>();
                for(var i = 0; i < ExecutingBatch.Count; i++)
                {
                    batchData.Add(ExecutingBatch[i].GetServerCallOutput());
                }

                // ExecutionDelegate runs synchronously, so actions added inside it queue for the
                // next batch.
                ExecutionDelegate(this, batchData);
            }
        }

        /// <summary>
        /// Drops both in-flight and queued actions without sending them.
        /// </summary>
        public void DeInitialize()
        {
            ExecutingBatch = null;
            _queuedBatch = null;
        }

        /// <summary>
        /// Ends the in-flight batch, then sends the queue at once if it has already filled.
        /// </summary>
        public void Reset()
        {
            ExecutingBatch = null;
            CheckExecutionBatch();
        }

        private void InitQueuedBatch()
        {
            _queuedBatch = new List<ExecutionBatchEntry>();
        }

        private void CheckExecutionBatch()
        {
            // Pausing only holds the automatic send; Execute called directly still sends.
            if (!_paused && _queuedBatch != null && _queuedBatch.Count >= _batchSize)
            {
                Execute();
            }
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Resume()
        {
            _paused = false;
            // Actions queued while paused go out as soon as the size is reached.
            CheckExecutionBatch();
        }

        public delegate void VoidDelegate(ExecutionBatch batch, List<Dictionary<string, object>> serverCallOutpit);
    }

    public class ExecutionBatchEntry
    {
        /// <summary>
        /// The target model the action is addressed to.
        /// </summary>
        public IExecutionBatchTarget Target;

        /// <summary>
        /// The cell pos relative to the parks of the entity which should be addressed.
        /// </summary>
        public int CellX;

        /// <summary>
        /// The cell pos relative to the parks of the entity which should be addressed.
        /// </summary>
        public int CellY;

        /// <summary>
        /// Indicates if the Data or the DataInstances should be used for the server.
        /// </summary>
        public bool UseMultipleDataInstances;

        /// <summary>
        /// The concrete action and data that has to be sent to the server in a execute batch call. It specifies what action should be executed on the server.
        /// </summary>
        public Dictionary<string, object> Data;

        /// <summary>
        /// Specifies the action, which will be called with a multiple instances call (multiple data sets in one batch entry)
        /// </summary>
        public string Action;

        /// <summary>
        /// Provides data sets for instance independent actions, means we may specifiy more than one target in a batch entry
        /// </summary>
        public List<Dictionary<string, object>> DataInstances;

        /// <summary>
        /// Optional parameter to provide the necessary information for the client side placement validability check.
        /// </summary>
        public IPlacementInputMode Placement;


        /// <summary>
        /// A grouped entry becomes an object with action and instances; a single entry sends Data
        /// as is, even if null.
        /// </summary>
        public Dictionary<string, object> GetServerCallOutput()
        {
            if (UseMultipleDataInstances)
            {
                return new Dictionary<string, object>
                {
                    { "action", Action },
                    { "instances", DataInstances }
                };
            }

            return Data;
        }
    }
}
