/*
 * Turns a tutorial step's Name and Value strings into one kind of message published on the
 * injected bus. execute switches on Name. The focus case publishes a FocusMessage for each entity
 * in the own instance whose sprite name equals Value. The window case parses Value as
 * slash-separated parts and publishes a Navigate to the shop window. The task case forwards Value
 * in a MiniTaskTutorialMessage. Name and Value must be set before execute runs, and a Name
 * matching no case publishes nothing.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Service;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
    public class TutorialStepAction
    {
		public const string ACTION_TYPE_FOCUS_GAME_ENTITY = "focusGameEntity";

        public const string ACTION_TYPE_OPEN_WINDOW = "openWindow";

        public const string ACTION_TYPE_OPEN_MINITASK = "openTask";

        public TutorialStepAction(IMessageBus bus)
		{
			_bus = bus;
		}

        GalsaNia.Core.Messages.IMessageBus _bus;

        public string Name {get;set;}

        public string Value {get;set;}

        public void execute()
		{
			switch (Name)
			{
					case ACTION_TYPE_FOCUS_GAME_ENTITY: 
                        IInstanceManager imne = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IInstanceManager> ();

                        IEnumerable<GalsaNia.Core.Game.Entities.GameEntity> motar = imne.Own.EntityManager.GetEntities();

                        GalsaNia.Core.Game.Entities.GameEntity ge;

                        foreach( var item in motar)
                        {
                            // The loop does not stop at the first match, so several entities
                            // sharing a sprite name each publish their own focus message.
                            if(item.Renderer.SpriteName == Value)
                            {
                                ge = item;

                                _bus.Publish(new FocusMessage( ge.Spatial.Cell ,this));

                            }
                        }
					break;

					case ACTION_TYPE_OPEN_WINDOW:

                    // Value "ShopWindow/2/5" splits into ["ShopWindow", "2", "5"]: 2 is cast to
                    // CardType and 5 becomes the filter id. Missing or non-numeric parts throw
                    // from the indexer or int.Parse.
                    string[] args = Value.Split ('/');

                    string method = args [0];

                    // This ShopWindowAction, with no filter assigned, is what gets sent when the
                    // first part is not "ShopWindow". The Navigate below is published in every
                    // case.
                    BaseWindowAction action = new ShopWindowAction();

                    switch (method)
                        {

                    case "ShopWindow":

                        CardType type = (CardType) int.Parse(args[1]);

                        int id = int.Parse(args[2]);

                        ShopWindowAction swa = new ShopWindowAction();

                        swa.Filter = new CardFilter (type , id);

                        action = swa;

                        break;
                        }

                        _bus.Publish(new Navigate(this, typeof(ShopWindow) , NavigateAction.Show, WindowMode.RessourcesUsable, action, true));

					break;

                    case ACTION_TYPE_OPEN_MINITASK:

                        _bus.Publish(new MiniTaskTutorialMessage(this , Value));

                        break;
			}
		}
    }
}
