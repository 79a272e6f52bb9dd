/*
 * Checks ServiceManager's bindings. Several interfaces bound to one class must share one instance,
 * which is activated once. A class that is not bound is built with its constructor arguments taken
 * from the bound services.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using Xunit;

public class ServiceLocatorTests
{
	public interface IBalance { }
	public interface IPayments { }
	public class Payments : IBalance, IPayments
	{
		public readonly IMessageBus Bus;
		public Payments(IMessageBus bus) { Bus = bus; }
	}

	[Fact]
	public void OneInstancePerClassThroughEveryBindingAndActivatedOnce()
	{
		var locator = new ServiceManager();
		var activated = new List<object>();
		// Activated reports each newly built instance, so a count of one Payments proves it was
		// built only once.
		locator.Activated += activated.Add;
		locator.Bind<IBalance, Payments>();
		locator.Bind<IPayments, Payments>();
		locator.Bind<IMessageBus, MessageBus>();

		var viaBalance = locator.GetService<IBalance>();
		Assert.IsType<Payments>(viaBalance);
		// IPayments and the concrete Payments both resolve to the instance first built through
		// IBalance.
		Assert.Same(viaBalance, locator.GetService<IPayments>());
		Assert.Same(viaBalance, locator.GetService<Payments>());
		Assert.Equal(1, activated.FindAll(o => o is Payments).Count);
	}

	[Fact]
	public void ConstructorGetsTheBoundSingleton()
	{
		var locator = new ServiceManager();
		locator.Bind<IMessageBus, MessageBus>();

		// Payments has no binding of its own; its IMessageBus argument comes from the binding
		// above.
		var payments = locator.GetService<Payments>();

		Assert.IsType<MessageBus>(payments.Bus);
		// The bus that the constructor received is the same singleton the locator returns.
		Assert.Same(payments.Bus, locator.GetService<IMessageBus>());
	}
}
