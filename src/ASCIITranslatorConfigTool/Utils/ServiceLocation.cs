/*
 * A CommonServiceLocator implementation keeping one instance per type: registered instances are
 * served as given, and any other requested type is created by its parameterless constructor on
 * first request and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;

namespace ASCIITranslatorConfigTool.Utils
{
    /// <summary>
    ///     Serves the registered services, and makes each view model once, on first use.
    /// </summary>
    public class AppServiceLocator : ServiceLocatorImplBase
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Register<TService>(TService instance)
        {
            // Registering the same type again replaces the earlier instance.
            _instances[typeof(TService)] = instance;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            if (!_instances.TryGetValue(serviceType, out var instance))
            {
                // Activator.CreateInstance throws if the type has no public parameterless
                // constructor; the key is not used.
                instance = Activator.CreateInstance(serviceType);
                _instances[serviceType] = instance;
            }

            return instance;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            // Returns only instances already registered or created; nothing new is made here.
            return _instances.Values.Where(serviceType.IsInstanceOfType);
        }
    }

    /// <summary>
    ///     Gives the views their view models.
    /// </summary>
    public static class ViewModelLocator
    {
        public static T Resolve<T>() => ServiceLocator.Current.GetInstance<T>();
    }
}
