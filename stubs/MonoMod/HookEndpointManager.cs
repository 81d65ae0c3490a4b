// Stand-in for MonoMod's hook generation: one chain of hooks per game method, shared by the On.* events and Hook.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace MonoMod.RuntimeDetour.HookGen
{
    /// <summary>
    /// Keeps, per target method, the hooks in the order they were added and the IL manipulators
    /// (kept, never applied: no game IL exists here). A hooked game method runs its body through
    /// Run: the last hook added is outermost, each is handed the next one in as orig, and the
    /// innermost orig is the plain body.
    /// </summary>
    public static class HookEndpointManager
    {
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();
        private static readonly Dictionary<MethodBase, List<Delegate>> manipulators = new Dictionary<MethodBase, List<Delegate>>();
        private static readonly Dictionary<(MethodBase, Type), Delegate> composers = new Dictionary<(MethodBase, Type), Delegate>();

        public static void Add(MethodBase method, Delegate hook)
        {
            if (method == null)
                throw new ArgumentNullException(nameof(method));
            if (!hooks.TryGetValue(method, out var list))
                hooks[method] = list = new List<Delegate>();
            list.Add(hook);
            Forget(method);
        }

        public static void Remove(MethodBase method, Delegate hook)
        {
            if (hooks.TryGetValue(method, out var list))
                list.Remove(hook);
            Forget(method);
        }

        /// <summary>On.* event form: the target is found by its owner, name and the hook's parameter types.</summary>
        public static void Add(Type owner, string name, Delegate hook) => Add(Find(owner, name, hook.GetType()), hook);

        public static void Remove(Type owner, string name, Delegate hook) => Remove(Find(owner, name, hook.GetType()), hook);

        public static void Modify(MethodBase method, Delegate manipulator)
        {
            if (method == null)
                throw new ArgumentNullException(nameof(method));
            if (!manipulators.TryGetValue(method, out var list))
                manipulators[method] = list = new List<Delegate>();
            list.Add(manipulator);
        }

        public static void Unmodify(MethodBase method, Delegate manipulator)
        {
            if (manipulators.TryGetValue(method, out var list))
                list.Remove(manipulator);
        }

        /// <summary>IL.* event form: the target is the method of that name on the owner.</summary>
        public static void Modify(Type owner, string name, Delegate manipulator) => Modify(Named(owner, name), manipulator);

        public static void Unmodify(Type owner, string name, Delegate manipulator) => Unmodify(Named(owner, name), manipulator);

        /// <summary>A fresh game: every hook chain and kept manipulator is dropped.</summary>
        public static void Clear()
        {
            hooks.Clear();
            manipulators.Clear();
            composers.Clear();
        }

        /// <summary>The body of a hooked method, wrapped in the hooks added to that method.</summary>
        public static T Run<T>(MethodBase method, T body) where T : Delegate
        {
            if (!hooks.TryGetValue(method, out var list) || list.Count == 0)
                return body;
            if (!composers.TryGetValue((method, typeof(T)), out var composer))
                composers[(method, typeof(T))] = composer = Compose(typeof(T), list);
            return ((Func<T, T>)composer)(body);
        }

        private static void Forget(MethodBase method)
        {
            foreach (var key in composers.Keys.Where(key => key.Item1 == method).ToList())
                composers.Remove(key);
        }

        /// <summary>Builds body => hookN(… hook1(body, args) …, args) once per chain, as one compiled function.</summary>
        private static Delegate Compose(Type bodyType, List<Delegate> list)
        {
            var body = Expression.Parameter(bodyType, "body");
            Expression current = body;
            foreach (var hook in list)
            {
                var hookParameters = hook.GetType().GetMethod("Invoke").GetParameters();
                var orig = Adapt(current, hookParameters[0].ParameterType);
                var parameters = Parameters(bodyType);
                var arguments = new List<Expression> { orig };
                for (int i = 0; i < parameters.Length; i++)
                    arguments.Add(Convert(parameters[i], hookParameters[i + 1].ParameterType));
                current = Expression.Lambda(bodyType, Convert(Expression.Invoke(Expression.Constant(hook), arguments), Return(bodyType)), parameters);
            }
            return Expression.Lambda(typeof(Func<,>).MakeGenericType(bodyType, bodyType), current, body).Compile();
        }

        /// <summary>Presents a delegate expression as another delegate type with the same parameters.</summary>
        private static Expression Adapt(Expression source, Type targetType)
        {
            if (source.Type == targetType)
                return source;
            var sourceParameters = source.Type.GetMethod("Invoke").GetParameters();
            var parameters = Parameters(targetType);
            var arguments = parameters.Select((p, i) => Convert(p, sourceParameters[i].ParameterType));
            return Expression.Lambda(targetType, Convert(Expression.Invoke(source, arguments), Return(targetType)), parameters);
        }

        private static ParameterExpression[] Parameters(Type delegateType) =>
            delegateType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();

        private static Type Return(Type delegateType) => delegateType.GetMethod("Invoke").ReturnType;

        private static Expression Convert(Expression value, Type type) =>
            value.Type == type || type.IsByRef || type == typeof(void) ? value : Expression.Convert(value, type);

        private static MethodBase Find(Type owner, string name, Type hookType)
        {
            var hookParameters = hookType.GetMethod("Invoke").GetParameters().Skip(1).Select(p => p.ParameterType).ToArray();
            foreach (var method in owner.GetMethods(AnyMember).Cast<MethodBase>().Concat(owner.GetConstructors(AnyMember)))
            {
                if (method.Name != name && !(method.IsConstructor && name == "ctor"))
                    continue;
                var types = method.GetParameters().Select(p => p.ParameterType);
                if (!method.IsStatic)
                    types = types.Prepend(owner);
                if (types.SequenceEqual(hookParameters))
                    return method;
            }
            throw new MissingMethodException(owner.FullName, name);
        }

        private static MethodBase Named(Type owner, string name) =>
            owner.GetMethods(AnyMember).FirstOrDefault(m => m.Name == name) ?? throw new MissingMethodException(owner.FullName, name);
    }
}
