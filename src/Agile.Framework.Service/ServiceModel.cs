/*
 * Resolves named objects from one shared Spring.NET application context and gives entity services
 * a settable data provider.
 */
using Agile.Framework.Data;
using Agile.Framework.Entity;
using Spring.Context;
using Spring.Context.Support;

namespace Agile.Framework.Service
{
    public static class ServiceContainer
    {
        /// <summary>
        /// Fetched once, on first use of the class.
        /// </summary>
        private static readonly IApplicationContext context = ContextRegistry.GetContext();

        public static object GetService(string key)
        {
            return context.GetObject(key);
        }

        public static T GetService<T>()
        {
            // Uses the type's simple name as key, so GetService<IUserService>() looks up an object
            // named IUserService.
            return (T)context.GetObject(typeof(T).Name);
        }

        public static T GetService<T>(string key)
        {
            return (T)context.GetObject(key);
        }

        public static IApplicationContext Context
        {
            get { return ServiceContainer.context; }
        }
    }

    public abstract class ServiceBase<E, K>
        where E : IEntity<K>
    {
        public IProvider<E, K> Provider { get; set; }
    }
}
