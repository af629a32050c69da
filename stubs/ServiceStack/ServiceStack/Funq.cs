// Stand-in for Funq (ServiceStack's IoC container): instance and factory registrations, Resolve/TryResolve.
using System;
using System.Collections.Concurrent;
using System.Linq;
using ServiceStack.Configuration;

namespace Funq
{
    public enum ReuseScope { Hierarchy, Container, Request, None, Default = Hierarchy }

    public interface IRegistration
    {
        void ReusedWithin(ReuseScope scope);
    }

    public class Container : IResolver, IDisposable
    {
        class Entry : IRegistration
        {
            public Func<Container, object> Factory;
            public object Instance;
            public bool HasInstance;
            public ReuseScope Scope = ReuseScope.Default;
            public void ReusedWithin(ReuseScope scope) => Scope = scope;

            public object Get(Container c)
            {
                if (HasInstance) return Instance;
                // Request scope builds a new instance on every resolve in this stub, unlike Funq,
                // which reuses one instance for the whole request.
                if (Scope == ReuseScope.None || Scope == ReuseScope.Request) return Factory(c);
                lock (this)
                {
                    if (!HasInstance) { Instance = Factory(c); HasInstance = true; }
                    return Instance;
                }
            }
        }

        readonly ConcurrentDictionary<Type, Entry> entries = new ConcurrentDictionary<Type, Entry>();

        public IRegistration Register<TService>(TService instance)
        {
            var e = new Entry { Instance = instance, HasInstance = true };
            entries[typeof(TService)] = e;
            return e;
        }

        public IRegistration Register<TService>(Func<Container, TService> factory)
        {
            var e = new Entry { Factory = c => factory(c) };
            entries[typeof(TService)] = e;
            return e;
        }

        public IRegistration Register(Type serviceType, Func<Container, object> factory)
        {
            var e = new Entry { Factory = factory };
            entries[serviceType] = e;
            return e;
        }

        /// <summary>Registers TConcrete (built with its largest constructor, arguments from the container) as TService.</summary>
        public IRegistration RegisterAutoWiredAs<TConcrete, TService>() where TConcrete : TService =>
            Register(typeof(TService), c => c.CreateInstance(typeof(TConcrete)));

        public bool Exists<TService>() => entries.ContainsKey(typeof(TService));
        public bool Exists(Type type) => entries.ContainsKey(type);

        public TService Resolve<TService>()
        {
            if (!entries.TryGetValue(typeof(TService), out var e))
                throw new ResolutionException(typeof(TService));
            return (TService)e.Get(this);
        }

        public TService TryResolve<TService>() => entries.TryGetValue(typeof(TService), out var e) ? (TService)e.Get(this) : default(TService);

        public object TryResolve(Type type) => entries.TryGetValue(type, out var e) ? e.Get(this) : null;

        public object Resolve(Type type) => TryResolve(type) ?? throw new ResolutionException(type);

        /// <summary>Creates <paramref name="type"/> with its largest public constructor whose parameters all resolve, then sets its public settable properties that are registered.</summary>
        public object CreateInstance(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => Exists(p.ParameterType)));
            var obj = ctor != null ? ctor.Invoke(ctor.GetParameters().Select(p => TryResolve(p.ParameterType)).ToArray()) : Activator.CreateInstance(type);
            AutoWire(obj);
            return obj;
        }

        public void AutoWire(object instance)
        {
            foreach (var p in instance.GetType().GetProperties())
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null && entries.ContainsKey(p.PropertyType) && p.GetValue(instance) == null)
                    p.SetValue(instance, TryResolve(p.PropertyType));
        }

        public void Dispose()
        {
            foreach (var e in entries.Values)
                if (e.HasInstance && e.Instance is IDisposable d && !(e.Instance is Container)) { try { d.Dispose(); } catch { } }
            entries.Clear();
        }
    }

    public class ResolutionException : Exception
    {
        public ResolutionException(Type missingServiceType)
            : base("Required dependency of type " + missingServiceType.FullName + " could not be resolved.") { }
    }
}
