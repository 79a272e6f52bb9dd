/*
 * Game data, context menu and pin handler for a park NPC. Each GameTickMessage lowers the
 * cooldown, re-checks readiness and may request a random idle animation through Ani, which
 * NpcBehaviour consumes. When the cooldown is empty in the player's own park, the pin star is
 * shown and the Use button is enabled. Using the NPC through the pin or the button requests the
 * special animation, plays a sound and hides the pin. It also notifies NpcManager, and an
 * NpcMessage with a new cooldown for this id resets the state.
 */
using UnityEngine;
using System.Collections;

using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;

using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Npcs;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.Messages;

using ContextMenuBaseButtonType = GalsaNia.Quatatia.Input.ContextMenu.ContextMenuBaseButtonConfig.BaseButtonType;
using GalsaNia.Quatatia.Input.Scripts;

using System.Collections.Generic;
using GalsaNia.Quatatia.Games.ZooMobile;

public class NpcDataProvider : ParkObjectDataProvider<VONpcTemplate, VONpc>, IContextMenuButtonProvider, IPinActionHandler
{
  /// <summary>
  /// Passed to the Use button config, so the button is enabled only while the cooldown is empty in
  /// the player's own park.
  /// </summary>
  bool activateMenuButton = false;
  IMessageBus bus;
  PinModule pin;
  ISoundManager soundManager;
  /// <summary>
  /// Time.time of the previous tick, used to work out the elapsed seconds between ticks.
  /// </summary>
  private float timer;
  
    public NpcDataProvider(GameEntity owner, VONpcTemplate template, VONpc data, GameEntityType type, ExecutionBatchManager executionBatchManager)
        : base(owner, template, data, type, executionBatchManager)
    {
        this.template = template;
        this.Owner = owner;

        // The pin offset is set, and the pin is later stored, only in the player's own park.
        // Elsewhere pin stays null.
        if (ZooMobileParkManager.InOwnPark)
        {
            this.Owner.GetModule<PinModule>().SetOffset(0, -30f);
        }

        soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
        
        bus = ServiceLocator.Instance.GetService<IMessageBus>();
        bus.Subscribe<GameTickMessage>(OnGameTick);
        bus.Subscribe<NpcMessage>(OnNpcMessage);

        if (ZooMobileParkManager.InOwnPark)
        {
            pin = this.Owner.GetModule<PinModule>();
        }

        timer = Time.time;
    }

    public string Ani { get; set; }

    public override void CommitEntityRemoval()
    {
        ServiceLocator.Instance.GetService<NpcManager>().Remove (data);
    }
    
    public void CommitPinAction(string pinName)
    {
        this.Use();
    }

    public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
    {
        var baseConfigs = new List<ContextMenuBaseButtonConfig>
        {
          new ContextMenuBaseButtonConfig(ContextMenuBaseButtonType.Remove, "tt_context_menu_encobject_inventory", true, null),

          new ContextMenuBaseButtonConfig(ContextMenuBaseButtonType.Move, true),

          new ContextMenuBaseButtonConfig(ContextMenuBaseButtonType.Flip, true)
        };
        
        return baseConfigs;
    }
    
    public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
    {
        yield return new ContextMenuButtonConfig(
                string.Empty,
                "PinStar",
				OnClickUseButton,
                activateMenuButton,
                Loca.Get("tt_context_menu_npc_use"), true);
    }

    public override string GetName()
    {
        // The display name key comes from the template skin, for example "npc_" + skin + "_name".
        return Loca.Get("npc_" + template.Skin + "_name");
    }
    
    private void OnClickUseButton(ContextMenuButton button)
    {
        this.Use();
    }


    
    void OnGameTick(GameTickMessage m)
    {
		float time = Time.time;
        float dtime = time - timer;
       
              
        

        if(data.cooldown_expires_delta.HasValue && data.cooldown_expires_delta > 0)
        {
            // The elapsed seconds are rounded before subtracting: a 1.6 s gap takes 2 off the
            // cooldown.
            data.cooldown_expires_delta -= Mathf.RoundToInt(dtime); 
        }

        
        CheckCooldown();

        if( string.IsNullOrEmpty(Ani) )
        {
            // Random.Range on ints returns 1..999. The 99 multiples of ten make roughly a
            // one-in-ten chance per tick of requesting "idle", and only while no animation is
            // pending.
            Ani = (UnityEngine.Random.Range(1, 1000)) % 10 == 0 ? "idle" : string.Empty;
        }

        timer = time;
    }

    public void OnShowReward(Dictionary<string, object> rewards)
    {
        // Reward effects appear at the pin's cell.
        GalsaNia.Core.Game.Cell cell = pin.GetPinCell();
        
        foreach (var reward in rewards)
        {
            switch (reward.Key)
            {
                case "xp":
					// XP and money values are parsed as integers for amount effects. Any other
					// reward key is shown as plain text.
					bus.Publish(new ShowEffectMessage(this, EffectType.XpGainEffect){Amount = int.Parse(reward.Value.ToString()), GameCell = cell});
                    break;
                case "money":
					bus.Publish(new ShowEffectMessage(this, EffectType.MoneyGainEffect){Amount = int.Parse(reward.Value.ToString()), GameCell = cell});
                    break;
                default:
					bus.Publish(new ShowEffectMessage(this, EffectType.RewardText){Text = reward.Value.ToString(), GameCell = cell});
                    break;     
            }
        }
    }

    public void SetData(VONpc set)
    {
        data = set;
		CheckCooldown ();
    }

	void CheckCooldown()
	{
		// A missing or non-positive cooldown means the NPC can be used again. Outside the player's
		// own park, nothing is turned on.
		if (Data.cooldown_expires_delta == null || Data.cooldown_expires_delta <= 0)
		{
			if (ZooMobileParkManager.InOwnPark)
			{
				activateMenuButton = true;
				if (pin != null)
				{
					pin.ShowPin("npcStar");
				}
			}
		} 
		else
		{
			activateMenuButton = false;
		}
	}
  
    void OnNpcMessage(NpcMessage obj)
    {
		// Messages for other NPCs are ignored. A matching one replaces the cooldown and re-checks
		// readiness at once.
		if (obj.Id == data.id)
		{
			data.cooldown_expires_delta = obj.Cooldown;
			CheckCooldown ();
		}
    }

	void Use()
	{
		// "special" is picked up by NpcBehaviour on its next FillQueue. The button and pin stay
		// off until a new cooldown check finds the NPC ready.
		Ani = "special";
		soundManager.PlaySound(template.Skin + "_sound");
		pin.HidePin("npcStar");
		activateMenuButton = false;
		ServiceLocator.Instance.GetService<NpcManager>().Trigger(Owner);
	}
}
