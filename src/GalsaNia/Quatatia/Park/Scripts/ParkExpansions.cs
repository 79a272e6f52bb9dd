/*
 * Places clickable expansion buttons along three edges of the player's own park and turns a click
 * into a paid expansion request. Awake fetches the services and subscribes to park messages. The
 * first park message that arrives while the own park is current builds the buttons, and resize
 * messages tear them down and rebuild them. A click sends ExpandBuildingZone with the button's
 * direction and the current expansion count, then rebuilds the buttons. Switching parks only fades
 * the buttons through alpha, and _hideButtons makes buttons created later match that state.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.ValueObjects;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.Scripts
{
	public class ParkExpansions : MonoBehaviour
	{
		/// <summary>
		/// Buy option ids append the expansion count to this base, e.g. count 3 gives
		/// expand_park_fee3 and expand_park_fee3_free.
		/// </summary>
		public const string EXPAND_PARK_FEE_BASEIDENTIFIER = "expand_park_fee";

		public Camera GameCam;

		public Camera UICam;

		public GameObject ButtonPrefab;

		private IPaymentManager _payment;

		private IMessageBus _messageBus;

		private List<GameObject> _expansionButtons;

		private IInstanceManager _instanceManager;

		private bool _isInitialized;

		private IStatistics _statistics;

		/// <summary>
		/// Set on park switch so that buttons created afterwards start at alpha 0 when a foreign
		/// park is shown.
		/// </summary>
		private bool _hideButtons;

		public IEnumerable<GameObject> ExpansionButtons
		{
			get
			{
				return _expansionButtons;
			}
		}

		private void Awake()
		{
			IServiceLocator instance = ServiceLocator.Instance;
			_instanceManager = instance.GetService<IInstanceManager>();
			_payment = instance.GetService<IPaymentManager>();
			_messageBus = instance.GetService<IMessageBus>();
			_messageBus.Subscribe<ParkMessage>(OnParkReceived);
			_messageBus.Subscribe<ParkResizeMessage>(OnParkResized);
			_messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
			_statistics = instance.GetService<IStatistics>();
		}

		private void OnParkReceived(ParkMessage message)
		{
			// Buttons are built once, and only when the current instance is the player's own park;
			// later park messages change nothing.
			if (!_isInitialized && _instanceManager.Current == _instanceManager.Own)
			{
				_expansionButtons = new List<GameObject>();
				CreateExpansionButtons();
				_isInitialized = true;
			}
		}

		private void OnParkSwitched(ParkSwitchedMessage m)
		{
			_hideButtons = !m.IsOwn;
			foreach (GameObject expansionButton in _expansionButtons)
			{
				expansionButton.GetComponent<UIWidget>().alpha = m.IsOwn ? 1f : 0f;
			}
		}

		private void CreateExpansionButtons()
		{
			VOPark parkData = _instanceManager.Own.ParkManager.ParkData;
			Rectangle2D rect = new Rectangle2D(parkData.cell_x, parkData.cell_y, parkData.cell_width, parkData.cell_height);
			// Buttons sit 10 cells apart, starting half a step in, and one must fit a full step
			// before the edge; e.g. Y 0 and Height 30 give rows at 5 and 15, because 25 + 10 is
			// not below 30.
			int step = 10;
			float x;
			// Each edge gets buttons only while the park lies inside these fixed limits: left side
			// while X > -50, top while Y > -70, right side while X + Width < 200. Buttons are
			// placed 5 cells outside the edge.
			if (rect.X > -50f)
			{
				for (float y = rect.Y + (float)(step / 2); y + (float)step < rect.Y + rect.Height; y += (float)step)
				{
					AddExpansionButton("expand_up_left", rect.X - 5f, y, "nw");
				}
			}
			if (rect.Y > -70f)
			{
				for (x = rect.X + (float)(step / 2); x + (float)step < rect.X + rect.Width; x += (float)step)
				{
					AddExpansionButton("expand_up_right", x, rect.Y - 5f, "ne");
				}
			}
			if (rect.X + rect.Width < 200f)
			{
				for (float y = rect.Y + (float)(step / 2); y + (float)step < rect.Y + rect.Height; y += (float)step)
				{
					AddExpansionButton("expand_down_right", rect.X + rect.Width + 5f, y, "se");
				}
			}
		}

		private void AddExpansionButton(string skin, float posX, float posY, string direction)
		{
			GameObject button = NGUITools.AddChild(base.gameObject, ButtonPrefab);
			UIEventListener.Get(button).onClick += OnExpand;
			UIButton uiButton = button.GetComponent<UIButton>();
			// Sprite names come from the skin: _n for normal and disabled, _s for hover, _a for
			// pressed.
			uiButton.disabledSprite = "b_" + skin + "_n";
			uiButton.hoverSprite = "b_" + skin + "_s";
			uiButton.normalSprite = "b_" + skin + "_n";
			uiButton.pressedSprite = "b_" + skin + "_a";
			ExpansionButton expansionButton = button.GetComponent<ExpansionButton>();
			// Park y maps to negative world z, so a cell (x, y) becomes (x, 0, -y).
			expansionButton.Position = new Vector3(posX, 0f, 0f - posY);
			expansionButton.GameCam = GameCam;
			expansionButton.UICam = UICam;
			expansionButton.Direction = direction;
			button.GetComponent<UIWidget>().alpha = _hideButtons ? 0f : 1f;
			_expansionButtons.Add(button);
		}

		private void OnExpand(GameObject go)
		{
			ExpansionButton button = go.GetComponent<ExpansionButton>();
			ExpandBuildingZone(button.Direction, _instanceManager.Own.ParkManager.ParkData.Expansions);
			RemoveButtons();
			CreateExpansionButtons();
		}

		/// <summary>
		/// Collects up to two prices for this expansion count, the paid option and its _free
		/// variant. If neither option exists, no request is sent.
		/// </summary>
		public void ExpandBuildingZone(string direction, int expansionCount)
		{
			List<IPrice> prices = new List<IPrice>();
			if (_payment.HasBuyOption(EXPAND_PARK_FEE_BASEIDENTIFIER + expansionCount))
			{
				prices.Add(_payment.GetBuyOption(EXPAND_PARK_FEE_BASEIDENTIFIER + expansionCount));
			}
			string freeOptionId = EXPAND_PARK_FEE_BASEIDENTIFIER + expansionCount + "_free";
			if (_payment.HasBuyOption(freeOptionId))
			{
				prices.Add(_payment.GetBuyOption(freeOptionId));
			}
			if (prices.Count > 0)
			{
				ExpandBuildingZoneRequest request = new ExpandBuildingZoneRequest(_instanceManager.Own.ParkManager, _statistics, prices, direction, _payment.PaymentService);
				_payment.ExecuteRequest(request);
			}
		}

		private void OnParkResized(ParkResizeMessage message)
		{
			RemoveButtons();
			CreateExpansionButtons();
		}

		/// <summary>
		/// The click handler is detached before each button is destroyed. A fresh list then
		/// replaces the old one, so later adds and removals never touch destroyed objects.
		/// </summary>
		private void RemoveButtons()
		{
			foreach (GameObject expansionButton in _expansionButtons)
			{
				UIEventListener.Get(expansionButton).onClick -= OnExpand;
				NGUITools.Destroy(expansionButton);
			}
			_expansionButtons = new List<GameObject>();
		}
	}
}
