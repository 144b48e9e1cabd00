using System.Runtime.CompilerServices;
using MetroIoc;

namespace Common.Services.ServiceLocator
{
    /// <summary>
    /// This class holds the singleton reference to MetroIoc container that acts as a service locator 
    /// in the application. Use this class to get a singleton or new MetroIoc Container reference in your application 
    /// </summary>
    public static class ServiceManager
    {
        /// <summary>
        /// Only the static constructor and the getters below assign this, so every caller shares
        /// one container.
        /// </summary>
        private static IContainer _instance;
        private static ILifecycle _singletonLifeCycle;

        /// <summary>
        /// Runs once, before any member of this class is first used. It sets both fields, so the
        /// getters' fallbacks do not run while the fields stay set.
        /// </summary>
        static ServiceManager()
        {
            _instance = new MetroContainer();
            // One lifecycle object is shared across all registrations that request singleton
            // lifetime.
            _singletonLifeCycle = new SingletonLifecycle();
        }

        /// <summary>
        /// Get a singleton reference to MetroContainer type of IContainer that is available as an
        /// application level service locator 
        /// </summary>
        /// <returns>
        /// The singleton reference to MetroContainer (IContainer) created during initialization
        /// </returns>
        /// <example>
        ///  IContainer container = ServiceManager.GetInstance();
        ///  
        ///  container.BuildUp(this);
        ///  // or
        ///  container.Resolve<IService>();
        /// </example>
        public static IContainer GetInstance()
        {
            return _instance ?? (_instance = new MetroContainer());
        }

        /// <summary>
        /// Get a SingletonLifeCycle instance that is singleton across the application
        /// </summary>
        /// <returns>
        /// The singleton reference to SingletonLifecycle created during initialization
        /// </returns>
        /// <example>
        /// 
        /// type.LifeCycle = ServiceManager.GetSingletonLifeCycle() 
        /// IContainer container = ServiceManager.GetInstance();
        /// 
        /// container.Register(typeof(IService), typeof(Service), type.LifeCycle);
        /// 
        /// IService service = container.Resolve<IService>();
        /// 
        /// </example>
        public static ILifecycle GetSingletonLifeCycle()
        {
            return _singletonLifeCycle ?? (_singletonLifeCycle = new SingletonLifecycle());
        }
    }

}
