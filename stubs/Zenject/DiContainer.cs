// Stand-in for Zenject's DiContainer, [Inject] and the bind syntax the game uses (Extenject, Zenject namespace).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute { }

    public class ZenjectException : Exception { public ZenjectException(string message) : base(message) { } }

    /// <summary>
    /// Holds instances by contract type; a sub-container falls back to its parent. Inject fills the [Inject] fields and
    /// properties of an object and then calls its [Inject] methods (base classes first), resolving each from this container.
    /// </summary>
    public class DiContainer
    {
        readonly DiContainer m_Parent;
        readonly Dictionary<Type, List<object>> m_Bindings = new Dictionary<Type, List<object>>();
        static readonly Dictionary<Type, MemberInfo[]> s_Members = new Dictionary<Type, MemberInfo[]>();

        public DiContainer() { }
        DiContainer(DiContainer parent) { m_Parent = parent; }

        public DiContainer CreateSubContainer() => new DiContainer(this);

        /// <summary>
        /// Bind registers nothing until FromInstance is called on the returned binder, unlike
        /// Zenject, where Bind&lt;T&gt;() alone defaults to creating new instances. So a contract
        /// that is bound but never given an instance makes Resolve throw "Unable to resolve".
        /// </summary>
        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() => new ConcreteIdBinderGeneric<TContract>(this, new[] { typeof(TContract) });
        public FromBinderNonGeneric BindInterfacesTo<T>() => new FromBinderNonGeneric(this, typeof(T).GetInterfaces());

        internal void AddBinding(Type contract, object instance)
        {
            if (!m_Bindings.TryGetValue(contract, out var list)) m_Bindings[contract] = list = new List<object>();
            list.Add(instance);
        }

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public object Resolve(Type contract)
        {
            if (contract == typeof(DiContainer)) return this;
            for (var c = this; c != null; c = c.m_Parent)
            {
                if (!c.m_Bindings.TryGetValue(contract, out var list)) continue;
                if (list.Count > 1) throw new ZenjectException($"Found multiple matches when only one was expected for type '{contract}'");
                return list[0];
            }
            throw new ZenjectException($"Unable to resolve '{contract}'");
        }

        public void Inject(object injectable)
        {
            var type = injectable.GetType();
            foreach (var m in MembersOf(type))
            {
                try
                {
                    switch (m)
                    {
                        case FieldInfo f: f.SetValue(injectable, Resolve(f.FieldType)); break;
                        case PropertyInfo p: p.SetValue(injectable, Resolve(p.PropertyType)); break;
                        case MethodInfo mi: mi.Invoke(injectable, mi.GetParameters().Select(a => Resolve(a.ParameterType)).ToArray()); break;
                    }
                }
                catch (ZenjectException e) { throw new ZenjectException($"{e.Message} while injecting '{m.Name}' of '{type}'"); }
                catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static MemberInfo[] MembersOf(Type type)
        {
            lock (s_Members)
            {
                if (s_Members.TryGetValue(type, out var found)) return found;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                bool marked(MemberInfo m) => m.IsDefined(typeof(InjectAttribute), false);
                var values = chain.SelectMany(t => t.GetFields(flags).Where(marked).Cast<MemberInfo>().Concat(t.GetProperties(flags).Where(marked)));
                var methods = chain.SelectMany(t => t.GetMethods(flags).Where(marked));
                return s_Members[type] = values.Concat(methods).ToArray();
            }
        }

        /// <summary>Injects every MonoBehaviour under the object (children first); a GameObjectContext stands for its own subtree.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            var list = new List<MonoBehaviour>();
            CollectInjectables(gameObject, list, false);
            foreach (var mb in list) Inject(mb);
        }

        internal static void CollectInjectables(GameObject go, List<MonoBehaviour> into, bool isContextRoot)
        {
            var behaviours = go.GetComponents<MonoBehaviour>();
            if (!isContextRoot)
            {
                var context = behaviours.OfType<GameObjectContext>().FirstOrDefault();
                if (context != null) { into.Add(context); return; }
            }
            foreach (Transform child in go.transform) CollectInjectables(child.gameObject, into, false);
            into.AddRange(behaviours.Where(b => b is not MonoInstaller && b is not Context));
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform = null)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            bool wasActive = source.m_ActiveSelf;
            source.m_ActiveSelf = false;   // the copy starts inactive, so nothing in it wakes before it is injected
            GameObject copy;
            try { copy = Object.Instantiate(source, parentTransform); }
            finally { source.m_ActiveSelf = wasActive; }
            InjectGameObject(copy);
            copy.SetActive(wasActive);
            return copy;
        }
    }

    public class FromBinderNonGeneric
    {
        readonly DiContainer m_Container;
        readonly Type[] m_Contracts;
        internal FromBinderNonGeneric(DiContainer container, Type[] contracts) { m_Container = container; m_Contracts = contracts; }

        public void FromInstance(object instance)
        {
            foreach (var contract in m_Contracts) m_Container.AddBinding(contract, instance);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderNonGeneric
    {
        internal ConcreteIdBinderGeneric(DiContainer container, Type[] contracts) : base(container, contracts) { }
        public void FromInstance(TContract instance) => base.FromInstance(instance);
    }
}
