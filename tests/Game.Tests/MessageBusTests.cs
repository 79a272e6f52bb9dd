/*
 * Checks how MessageBus behaves when subscribers change during a publish, and when a message's
 * type derives from the subscribed type.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using Xunit;

public class MessageBusTests
{
	private class PopupMessage : MessageBase { public PopupMessage(object sender) : base(sender) { } }
	private class TextPopupMessage : PopupMessage { public TextPopupMessage(object sender) : base(sender) { } }

	[Fact]
	public void SubscriberRemovedDuringPublishIsNotCalled()
	{
		var bus = new MessageBus();
		var calls = new List<string>();
		MessageSubscriptionToken second = null;
		// The first handler disposes the second handler's token mid-publish, and disposes it again
		// on the second publish.
		bus.Subscribe<PopupMessage>(m => { calls.Add("first"); second.Dispose(); });
		second = bus.Subscribe<PopupMessage>(m => calls.Add("second"));

		bus.Publish(new PopupMessage(this));
		bus.Publish(new PopupMessage(this));

		// second never runs, not even in the publish during which it was removed.
		Assert.Equal(new[] { "first", "first" }, calls);
	}

	[Fact]
	public void SubscriberAddedDuringPublishGetsOnlyLaterMessages()
	{
		var bus = new MessageBus();
		int lateCalls = 0;
		bool added = false;
		bus.Subscribe<PopupMessage>(m =>
		{
			if (!added) { added = true; bus.Subscribe<PopupMessage>(x => lateCalls++); }
		});

		bus.Publish(new PopupMessage(this));
		// A handler added during a publish misses that message and receives the next one.
		Assert.Equal(0, lateCalls);
		bus.Publish(new PopupMessage(this));
		Assert.Equal(1, lateCalls);
	}

	[Fact]
	public void BaseTypeSubscriberGetsDerivedMessageOnce()
	{
		var bus = new MessageBus();
		var received = new List<object>();
		bus.Subscribe<PopupMessage>(received.Add);

		var text = new TextPopupMessage(this);
		bus.Publish(text);
		// Published under its base type, the derived message still reaches the base subscriber
		// once, and the same instance is delivered.
		bus.Publish<PopupMessage>(new TextPopupMessage(this));

		Assert.Equal(2, received.Count);
		Assert.Same(text, received[0]);
	}
}
