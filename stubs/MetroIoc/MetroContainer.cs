// Replacement for the MetroIoc container (not served by NuGet): registration of types and
// instances, resolution with constructor injection, and a singleton lifecycle. The registrations
// and the cached singletons are kept by MVVM Light's SimpleIoc.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Ioc;

namespace MetroIoc
{
    /// <summary>
    /// Decides how long a resolved object lives.
    /// </summary>
    public interface ILifecycle
    {
    }

    /// <summary>
    /// One instance per registration, made on the first resolve.
    /// </summary>
    public class SingletonLifecycle : ILifecycle
    {
    }

    public interface IContainer
    {
        IContainer Register<TFrom, TTo>(string key = null, ILifecycle lifecycle = null)
            where TFrom : class
            where TTo : class, TFrom;

        IContainer RegisterInstance<T>(T instance, string key = null) where T : class;

        T Resolve<T>(string key = null);
    }

    public class MetroContainer : IContainer
    {
        /// <summary>
        /// SimpleIoc keys its registrations by string; a null key stands for this one.
        /// </summary>
        private const string DefaultKey = "MetroIoc.DefaultKey";

        private readonly SimpleIoc _ioc = new SimpleIoc();

        /// <summary>
        /// Each registration, and whether it keeps one instance.
        /// </summary>
        private readonly Dictionary<Tuple<Type, string>, bool> _isSingleton = new Dictionary<Tuple<Type, string>, bool>();

        /// <summary>
        /// Registers TTo for TFrom, built through its constructor on resolve: a new object each
        /// time, or one object with a SingletonLifecycle. A new registration replaces the old one.
        /// </summary>
        public IContainer Register<TFrom, TTo>(string key = null, ILifecycle lifecycle = null)
            where TFrom : class
            where TTo : class, TFrom
        {
            Add<TFrom>(() => (TFrom)Build(typeof(TTo)), key, lifecycle is SingletonLifecycle);
            return this;
        }

        /// <summary>
        /// Registers an object that every resolve of T gives back.
        /// </summary>
        public IContainer RegisterInstance<T>(T instance, string key = null) where T : class
        {
            Add<T>(() => instance, key, true);
            return this;
        }

        /// <summary>
        /// What is not registered resolves to the type's default (null), which the callers expect.
        /// </summary>
        public T Resolve<T>(string key = null)
        {
            object resolved = Resolve(typeof(T), key);
            return resolved == null ? default(T) : (T)resolved;
        }

        private void Add<T>(Func<T> factory, string key, bool isSingleton) where T : class
        {
            key = key ?? DefaultKey;
            _isSingleton[Tuple.Create(typeof(T), key)] = isSingleton;

            if (_ioc.IsRegistered<T>(key))
            {
                _ioc.Unregister<T>(key);
            }

            _ioc.Register(factory, key);
        }

        private object Resolve(Type type, string key)
        {
            key = key ?? DefaultKey;
            bool isSingleton;

            if (!_isSingleton.TryGetValue(Tuple.Create(type, key), out isSingleton))
            {
                return null;
            }

            return isSingleton ? _ioc.GetInstance(type, key) : _ioc.GetInstanceWithoutCaching(type, key);
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved.
        /// </summary>
        private object Build(Type type)
        {
            foreach (ConstructorInfo constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray();

                if (arguments.All(argument => argument != null))
                {
                    return constructor.Invoke(arguments);
                }
            }

            throw new InvalidOperationException("No constructor of " + type.FullName + " can be satisfied.");
        }
    }
}
