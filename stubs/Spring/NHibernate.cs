// Stand-in for the part of Spring.NET's NHibernate support that Agile OA calls, handing on to
// NHibernate 5: LocalSessionFactoryObject builds the session factory from an NHibernate
// configuration file; the generic HibernateTemplate runs each call in its own session and
// transaction, committed; HibernateDaoSupport gives its template and an open session.
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Engine;
using NHibernate.Type;
using Spring.Objects.Factory;

namespace Spring.Data.NHibernate
{
    /// <summary>
    /// Builds the session factory from an NHibernate configuration file.
    /// </summary>
    public class LocalSessionFactoryObject : IFactoryObject
    {
        public string ConfigFile { get; set; }

        public object GetObject()
        {
            return new Configuration().Configure(ConfigFile).BuildSessionFactory();
        }
    }
}

namespace Spring.Data.NHibernate.Generic
{
    /// <summary>
    /// Runs NHibernate work, each call in a session and transaction of its own.
    /// </summary>
    public class HibernateTemplate
    {
        public ISessionFactoryImplementor SessionFactory { get; set; }

        public HibernateTemplate(ISessionFactory sessionFactory)
        {
            SessionFactory = (ISessionFactoryImplementor)sessionFactory;
        }

        private T Execute<T>(System.Func<ISession, T> action)
        {
            // Always opens and commits its own session, whereas Spring.NET reuses one bound to a
            // running transaction.
            using (ISession session = SessionFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                T result = action(session);
                transaction.Commit();
                return result;
            }
        }

        public void Delete(object entity)
        {
            Execute<object>(session => { session.Delete(entity); return null; });
        }

        public IList<T> FindByNamedParam<T>(string queryString, string[] paramNames, object[] values)
        {
            return Execute(session =>
            {
                IQuery query = session.CreateQuery(queryString);
                PrepareQuery(query);
                for (int i = 0; i < paramNames.Length; i++)
                {
                    ApplyNamedParameterToQuery(query, paramNames[i], values[i], null);
                }
                return query.List<T>();
            });
        }

        public T Get<T>(object id)
        {
            return Execute(session => session.Get<T>(id));
        }

        public object SaveOrUpdateCopy(object entity)
        {
            return Execute(session => session.Merge(entity));
        }

        /// <summary>
        /// Empty in this stub. Spring.NET's template applies its cache, fetch-size and max-results
        /// settings to the query here.
        /// </summary>
        public void PrepareQuery(IQuery query)
        {
        }

        public void ApplyNamedParameterToQuery(IQuery query, string name, object value, IType type)
        {
            if (value is ICollection)
            {
                query.SetParameterList(name, (IEnumerable)value);
            }
            else if (type != null)
            {
                query.SetParameter(name, value, type);
            }
            else
            {
                query.SetParameter(name, value);
            }
        }
    }
}

namespace Spring.Data.NHibernate.Generic.Support
{
    /// <summary>
    /// Base of data access objects: the session factory, its template and a session.
    /// </summary>
    public abstract class HibernateDaoSupport
    {
        private HibernateTemplate hibernateTemplate;

        public ISessionFactory SessionFactory
        {
            get { return hibernateTemplate == null ? null : hibernateTemplate.SessionFactory; }
            set { hibernateTemplate = new HibernateTemplate(value); }
        }

        public HibernateTemplate HibernateTemplate
        {
            get { return hibernateTemplate; }
        }

        protected ISession Session
        {
            get { return hibernateTemplate.SessionFactory.OpenSession(); }
        }
    }
}
