/*
 * A strolling behaviour that interrupts normal walking when its NpcDataProvider requests an
 * animation through Ani. On "idle" or "special", it records the visit, picks the next cell and
 * queues one SpecialAnimationJob. It then clears Ani so the request plays once. Any other value
 * falls back to StrollBehaviour.
 */
using UnityEngine;
using System.Collections;
using GalsaNia.Quatatia.Modules.Paths;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Moods;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;


public class NpcBehaviour : StrollBehaviour
{
    private readonly NpcDataProvider dataProvider;

    public NpcBehaviour(PathNetwork pathNetwork, NpcDataProvider provider) : base(pathNetwork)
    {
        dataProvider = provider;
    }

    public override void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime)
    {

        switch (dataProvider.Ani)
        {
            case "idle":
                {
                  var cell = Owner.Spatial.Cell;
                  // The visit is recorded and _lastCell updated, just as in ordinary strolling, so
                  // later cell selection keeps its history.
                  _pathNetwork.VisitCell(cell, Owner);
          
                  var nextCell = SelectCell(cell, _lastCell, Owner);
                  if (nextCell != null)
                  {
                    // The idle job targets the chosen next cell.
                    AnimationJobs.Enqueue(new SpecialAnimationJob("idle", nextCell));
                  }
          
                  _lastCell = cell;
                  dataProvider.Ani = string.Empty;
                }
                break;
            case "special":
                {
                    var cell = Owner.Spatial.Cell;
                    _pathNetwork.VisitCell(cell, Owner);

                    var nextCell = SelectCell(cell, _lastCell, Owner);
                    if (nextCell != null)
                    {
                        // The special job plays on the current cell. The next cell only decides
                        // whether the job is queued.
                        AnimationJobs.Enqueue(new SpecialAnimationJob("special", cell));
                    }

                    _lastCell = cell;
					dataProvider.Ani = string.Empty;
                }
                break;
            default:
                base.FillQueue(AnimationJobs, Owner, dtime);
                break;
                
        }
    }
}
