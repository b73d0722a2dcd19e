// Stand-in for Ninject, which NuGet does not serve here: a small dependency-injection kernel with
// just the binding syntax and the resolution rules that the Telemetry Connector's modules use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Modules;

namespace Ninject
{
    /// <summary>
    /// Ninject's attribute can also mark properties for injection; this one is limited to
    /// constructors and methods, and Create never looks at properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class NamedAttribute : Attribute
    {
        public NamedAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Implemented by classes that want to be called once the kernel has created them.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }

    public interface IKernel
    {
        BindingBuilder<T> Bind<T>();
        T Get<T>();
        IEnumerable<T> GetAll<T>();
        void Load(params NinjectModule[] modules);
    }

    public class Binding
    {
        internal Binding(Type service)
        {
            Service = service;
            Implementation = service;
        }

        internal Type Service { get; private set; }
        internal Type Implementation { get; set; }
        internal bool HasConstant { get; set; }
        internal object Instance { get; set; }
        internal bool Singleton { get; set; }
        internal Type InjectedInto { get; set; }
        internal string Name { get; set; }
        internal IDictionary<string, object> ConstructorArguments { get; } = new Dictionary<string, object>();
    }

    public class BindingBuilder<T>
    {
        private readonly Binding m_Binding;

        internal BindingBuilder(Binding binding)
        {
            m_Binding = binding;
        }

        public BindingBuilder<T> To<TImplementation>() where TImplementation : T
        {
            return To(typeof(TImplementation));
        }

        public BindingBuilder<T> To(Type implementation)
        {
            m_Binding.Implementation = implementation;
            return this;
        }

        public BindingBuilder<T> ToSelf()
        {
            return To(typeof(T));
        }

        public BindingBuilder<T> ToConstant(T value)
        {
            m_Binding.HasConstant = true;
            m_Binding.Instance = value;
            return this;
        }

        public BindingBuilder<T> InSingletonScope()
        {
            m_Binding.Singleton = true;
            return this;
        }

        public BindingBuilder<T> WhenInjectedInto<TTarget>()
        {
            m_Binding.InjectedInto = typeof(TTarget);
            return this;
        }

        public BindingBuilder<T> Named(string name)
        {
            m_Binding.Name = name;
            return this;
        }

        public BindingBuilder<T> WithConstructorArgument(string name, object value)
        {
            m_Binding.ConstructorArguments[name] = value;
            return this;
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly List<Binding> m_Bindings = new List<Binding>();
        private readonly object m_Lock = new object();

        public StandardKernel(params NinjectModule[] modules)
        {
            Load(modules);
        }

        /// <summary>
        /// Ninject refuses to load two modules with the same name; here a module may be loaded
        /// again, and its bindings are then added a second time.
        /// </summary>
        public void Load(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.Kernel = this;
                module.Load();
            }
        }

        public BindingBuilder<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            lock (m_Lock)
            {
                m_Bindings.Add(binding);
            }
            return new BindingBuilder<T>(binding);
        }

        public T Get<T>()
        {
            lock (m_Lock)
            {
                return (T)Resolve(typeof(T), null, null);
            }
        }

        public IEnumerable<T> GetAll<T>()
        {
            lock (m_Lock)
            {
                return ResolveAll(typeof(T), null).Cast<T>().ToList();
            }
        }

        private List<Binding> Matching(Type service, Type target, string name)
        {
            return m_Bindings.Where(b => b.Service == service
                                         && (b.InjectedInto == null || (target != null && b.InjectedInto.IsAssignableFrom(target)))
                                         && (name == null || b.Name == name)).ToList();
        }

        private bool CanResolve(Type service, Type target)
        {
            return service == typeof(IKernel) || Matching(service, target, null).Count > 0
                   || (service.IsClass && !service.IsAbstract && service != typeof(string));
        }

        private object Resolve(Type service, Type target, string name)
        {
            if (service == typeof(IKernel))
            {
                return this;
            }

            // When several unconditional bindings match, Ninject refuses with an ambiguity error;
            // here the first one bound is used without complaint, while a conditional binding
            // still wins as it does in Ninject.
            var bindings = Matching(service, target, name);
            if (bindings.Count == 0)
            {
                if (name == null && CanResolve(service, target))
                {
                    return Create(service, null);
                }
                // Ninject reports this with its own ActivationException rather than
                // InvalidOperationException.
                throw new InvalidOperationException($"No binding of {service}{(name == null ? "" : " named " + name)} for {target}.");
            }

            // a binding limited to the type being built wins over the unconditional one
            return Activate(bindings.FirstOrDefault(b => b.InjectedInto != null) ?? bindings[0]);
        }

        private IEnumerable<object> ResolveAll(Type service, Type target)
        {
            return Matching(service, target, null).Select(Activate).ToList();
        }

        private object Activate(Binding binding)
        {
            if (binding.HasConstant || (binding.Singleton && binding.Instance != null))
            {
                return binding.Instance;
            }

            object instance = Create(binding.Implementation, binding);
            if (binding.Singleton)
            {
                binding.Instance = instance;
            }
            return instance;
        }

        private object Create(Type type, Binding binding)
        {
            const BindingFlags instanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var constructors = type.GetConstructors(instanceMembers);
            // Ninject scores constructors by how many of their parameters it can satisfy; here,
            // without an [Inject] constructor, the public one with the most parameters is chosen
            // even if some cannot be resolved, and a type with no public constructor makes First
            // throw.
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                              ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).First();

            object instance = constructor.Invoke(ResolveParameters(constructor, type, binding));

            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var method in current.GetMethods(instanceMembers | BindingFlags.DeclaredOnly).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    method.Invoke(instance, ResolveParameters(method, type, null));
                }
            }

            (instance as IInitializable)?.Initialize();
            return instance;
        }

        private object[] ResolveParameters(MethodBase method, Type target, Binding binding)
        {
            return method.GetParameters().Select(parameter => ResolveParameter(parameter, target, binding)).ToArray();
        }

        private object ResolveParameter(ParameterInfo parameter, Type target, Binding binding)
        {
            if (binding != null && binding.ConstructorArguments.TryGetValue(parameter.Name, out object value))
            {
                return value;
            }

            var named = parameter.GetCustomAttribute<NamedAttribute>();
            if (named != null)
            {
                return Resolve(parameter.ParameterType, target, named.Name);
            }

            Type type = parameter.ParameterType;
            Type elementType = type.IsArray ? type.GetElementType()
                : type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    ? type.GetGenericArguments()[0] : null;
            if (elementType != null)
            {
                var all = ResolveAll(elementType, target).ToList();
                var list = type.IsArray ? Array.CreateInstance(elementType, all.Count)
                                        : (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                for (int i = 0; i < all.Count; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = all[i];
                    }
                    else
                    {
                        list.Add(all[i]);
                    }
                }
                return list;
            }

            if (!CanResolve(type, target) && parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return Resolve(type, target, null);
        }
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        protected BindingBuilder<T> Bind<T>()
        {
            return Kernel.Bind<T>();
        }
    }
}
