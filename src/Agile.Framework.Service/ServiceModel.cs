using Agile.Framework.Data;
using Agile.Framework.Entity;

namespace Agile.Framework.Service
{
    public static class ServiceContainer
    {
        private static readonly global::Spring.Context.IApplicationContext context = global::Spring.Context.Support.ContextRegistry.GetContext();

        public static object GetService(string key)
        {
            return context.GetObject(key);
        }

        public static T GetService<T>()
        {
            return (T)context.GetObject(typeof(T).Name);
        }

        public static T GetService<T>(string key)
        {
            return (T)context.GetObject(key);
        }

        public static global::Spring.Context.IApplicationContext Context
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
