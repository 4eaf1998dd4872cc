/*
 * Checks the command-line parser and the component container. The parser handles switches in
 * several prefix forms. The container covers registration by alias with shared or per-resolve
 * lifetimes, filling constructor parameters, lazy and notify resolution that wait for a later
 * registration, and the process-wide root container.
 */
using System;
using PELMEDEX.CommandLine;
using PELMEDEX.Components;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class ComponentsTests
    {
        public interface IGreeter { string Greet(); }
        public class Greeter : IGreeter { public string Greet() { return "hi"; } }
        /// <summary>
        /// Consumer takes its only dependency through the constructor, so resolving it shows the
        /// container building constructor arguments from its registrations.
        /// </summary>
        public class Consumer
        {
            public Consumer(IGreeter greeter) { Greeter = greeter; }
            public IGreeter Greeter { get; private set; }
        }

        [Fact]
        public void CommandLineSplitsSwitchesValuesAndUnnamedArguments()
        {
            // "-host=\"srv\"" sets a value with the quotes stripped, and "/port" takes the next
            // argument "3952" as its value. "--verbose" and "-q" have no value after them, so both
            // read as "true". "file.txt" has no prefix, so it goes to UnnamedArguments.
            var args = new Arguments(new[] { "file.txt", "-host=\"srv\"", "/port", "3952", "--verbose", "-q" });

            Assert.Equal("srv", args["host"]);
            Assert.Equal("3952", args.GetSwitch("port", null));
            Assert.Equal("true", args["verbose"]);
            Assert.Equal("true", args["q"]);
            Assert.Equal(new[] { "file.txt" }, args.UnnamedArguments);
            // When the switch is absent, GetSwitch returns its second argument.
            Assert.Equal("x", args.GetSwitch("missing", "x"));
        }

        [Fact]
        public void ContainerResolvesByAliasSharesInstancesAndBuildsConstructorArguments()
        {
            IComponentContainer container = new ComponentContainer();
            container.AddRegistrations(r =>
            {
                // Greeter is shared, so every Consumer and a direct Resolve of IGreeter all get
                // one instance. Consumer itself is created anew on each Resolve.
                r.RegisterType<Greeter>().As<IGreeter>().SharedInstance();
                r.RegisterType<Consumer>().AsSelf().InstancePerResolve();
            });

            var first = container.Resolve<Consumer>();
            var second = container.Resolve<Consumer>();
            Assert.NotSame(first, second);
            Assert.Same(first.Greeter, second.Greeter);
            Assert.Same(first.Greeter, container.Resolve<IGreeter>());

            string missing;
            // For a type with no registration, TryResolve returns false and Resolve throws
            // MissingComponentException.
            Assert.False(container.TryResolve(out missing));
            Assert.Throws<MissingComponentException>(() => container.Resolve<Uri>());
        }

        [Fact]
        public void LazyAndNotifyResolutionWaitForTheRegistration()
        {
            IComponentContainer container = new ComponentContainer();
            // ResolveLazyAs asks for Greeter but hands it out as IGreeter. Neither it nor
            // ResolveNotify fails before a registration exists; they simply hold no value yet.
            var lazy = container.ResolveLazyAs<Greeter, IGreeter>();
            IGreeter notified = null;
            container.ResolveNotify<Greeter>(c => notified = c.Value);

            IGreeter none;
            Assert.False(lazy.TryGetValue(out none));
            Assert.Null(notified);

            // Registering the instance afterward fills the lazy value and fires the notify
            // callback with that same object.
            container.AddRegistrations(r => r.RegisterInstance(new Greeter()).AsSelf());

            Assert.Equal("hi", lazy.Value.Greet());
            Assert.Same(lazy.Value, notified);
        }

        public class RootMarker { }

        [Fact]
        public void LocatorKeepsOneRootContainerForTheProcess()
        {
            var marker = new RootMarker();
            // RootComponentContainer gives the same container on every access, so a registration
            // made through one access resolves through another. Because it is process-wide, this
            // registration outlives the test.
            ComponentContainerLocator.RootComponentContainer.AddRegistrations(r => r.RegisterInstance(marker).AsSelf());

            Assert.Same(marker, ComponentContainerLocator.RootComponentContainer.Resolve<RootMarker>());
        }
    }
}
