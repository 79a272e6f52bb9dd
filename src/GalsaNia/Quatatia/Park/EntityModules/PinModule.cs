/*
 * Tracks which named pins are shown over an entity and announces changes on the message bus.
 * ShowPin and HidePin publish only when the visible-pin list actually changes, so repeated calls
 * do nothing. A click forwards the pin name to every IPinActionHandler module of the owner and
 * drops it from the list without publishing a hide. Clearing the owner publishes a hide for each
 * visible pin and empties the list. The reported offset is the constructor's base offset plus
 * whatever SetOffset last added.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Pins;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.EntityModules
{
    /// <summary>
    /// This module provides the Pinprovider interface for the pin view, draws the pin into the PinLayer (via message bus) and manages visible pins on a whole.
    /// </summary>
    public class PinModule : IGameEntityModule, IPinProvider
    {
        public const String PIN_BASE_STANDARD = "standardpin";
        public const String PIN_BASE_VARIANT1 = "variant1pin";
        public const String PIN_BASE_INVISIBLE = "invisible";

        /// <summary>
        /// Raised in the constructor and lowered in the finalizer, so it counts instances not yet
        /// finalized rather than modules still in use.
        /// </summary>
        public static int InstanceCount = 0;

        private readonly IMessageBus _messageBus;
        private readonly String _pinbasetype;
        /// <summary>
        /// Pin names currently shown; ShowPin keeps each name at most once.
        /// </summary>
        private readonly List<string> _visiblePins;

        public PinModule(IMessageBus messageBus, Vector2 offset, string pinbasetype = PIN_BASE_STANDARD)
        {
            _messageBus = messageBus;
            this._visiblePins = new List<string>();

            this._pinbasetype = pinbasetype;


            this.baseOffset = offset;

            // Until SetOffset is called, the reported offset equals the base offset.
            this._offsetX = baseOffset.x;
            this._offsetY = baseOffset.y;

            PinModule.InstanceCount++;
        }

        public string Pinbasetype
        {
            get
            {
                return _pinbasetype;
            }
        }

        private float _offsetX;
        private float _offsetY;

		/// <summary>
		/// Kept apart from the current offset so SetOffset always adds to the base and never to a
		/// previous adjustment.
		/// </summary>
		private Vector2 baseOffset;

        ~PinModule()
        {
            PinModule.InstanceCount--;
        }

        private GameEntity _owner;
        public GameEntity Owner
        {
            get { return _owner; }
            // Only clearing the owner has side effects; assigning a new owner does not re-show
            // anything.
            set
            {
                this._owner = value;
                if (_owner == null)
                {
                    foreach (var pin in this._visiblePins)
                    {
                        _messageBus.Publish(new HidePinMessage(this, pin, this));
                    }
                    this._visiblePins.Clear();
                }
            }
        }

        /// <summary>
        /// Null when there is no owner or the owner has no spatial state.
        /// </summary>
        public Cell GetPinCell()
        {
            if (Owner == null || Owner.Spatial == null)
            {
                return null;
            }
            return Owner.Spatial.Cell;
        }

        public GameEntity Entity
        {
            get { return this.Owner; }
        }

        public float GetOffsetX()
        {
            return this._offsetX;
        }

        public float GetOffsetY()
        {
            return this._offsetY;
        }

        /// <summary>
        /// Base (0.5, 1.2) and SetOffset(1, 0) give (1.5, 1.2); a second call with the same values
        /// gives the same result, not (2.5, 1.2).
        /// </summary>
        public void SetOffset(float x, float y)
        {
            this._offsetX = x + this.baseOffset.x;
            this._offsetY = y + this.baseOffset.y;
        }

        /// <summary>
        /// Requires an owner. The name is removed locally, but no HidePinMessage is published here.
        /// </summary>
        public virtual void PinClicked(string type)
        {
            foreach (IPinActionHandler handler in Owner.GetModules<IPinActionHandler>())
            {
                handler.CommitPinAction(type);
            }
            this._visiblePins.Remove(type);
        }

        /// <summary>
        /// Depth is passed unchanged in the show message.
        /// </summary>
        public void ShowPin(string pinName, int depth = 1)
        {
            if (!this._visiblePins.Contains(pinName))
            {
                _messageBus.Publish(new ShowPinMessage(this,pinName, this, depth));
                this._visiblePins.Add(pinName);
            }
        }

        /// <summary>
        /// The optional effect config travels with the hide message; unknown names are ignored.
        /// </summary>
        public virtual void HidePin(string pinName, EffectConfig effectConfig = null)
        {
            if (this._visiblePins.Contains(pinName))
            {
                this._visiblePins.Remove(pinName);
                _messageBus.Publish(new HidePinMessage(this, pinName, this, effectConfig));
            }
        }

        /// <summary>
        /// Exposes the live list, not a copy.
        /// </summary>
        public System.Collections.Generic.IEnumerable<String> VisiblePins{
            get{ return this._visiblePins;}
        }

    }
}
