/*
 * Gives generic data access for one entity type through Spring's NHibernate support. Raw SQL runs
 * on a fresh session and comes back as column-name dictionaries. Entity reads build HQL from
 * caller-supplied filter and sort fragments and run it through the inherited HibernateTemplate or
 * Session. The paged read runs a count query before the page query. Single-entity reads and
 * deletes by filter, id or id list go through the unpaged query, and deletes remove each loaded
 * entity one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Spring.Data.NHibernate;
using Spring.Data.NHibernate.Generic;
using Spring.Data.NHibernate.Generic.Support;
using Agile.Framework.Entity;
using NHibernate.Driver;

namespace Agile.Framework.Data
{
    /// <summary>
    /// 数据控制器.
    /// </summary>
    /// <typeparam name="E">实体类.</typeparam>
    /// <typeparam name="K">主键类型.</typeparam>
    public class HibernateProvider<E, K> : HibernateDaoSupport, IProvider<E, K>
        where E : IEntity<K>
    {
        /// <summary>
        /// 获取或设置表前缀.
        /// </summary>
        /// <value>
        /// 表前缀.
        /// </value>
        public string Prefix { get; set; }
        #region IProvider<E,K> 成员
        /// <summary>
        /// 执行一个带参数的SQL 或存储过程.
        /// </summary>
        /// <remarks>
        /// SQL 中的参数将会替换为当前数据的参数前缀
        /// </remarks>
        /// <param name="commandType">DataBase 命令类型.</param>
        /// <param name="sql">SQL 语句.<example>select * from Users where Id = :Id</example></param>
        /// <param name="parameters">参数字典</param>
        /// <returns>查询结果</returns>
        public IList<IDictionary<string, object>> Execute(CommandType commandType, string sql, IDictionary<string, object> parameters)
        {
            // If the driver is not a DriverBase, nothing runs and this empty list is returned.
            IList<IDictionary<string, object>> results = new List<IDictionary<string, object>>();
            // The driver supplies NamedPrefix, the parameter marker that replaces the colon in
            // both the SQL text and the parameter names.
            DriverBase driver = this.HibernateTemplate.SessionFactory.ConnectionProvider.Driver as DriverBase;
            if (driver != null)
            {
                // Opens its own session instead of using the template's, so the command runs on
                // that session's connection and both are disposed on exit.
                using (NHibernate.ISession session = this.HibernateTemplate.SessionFactory.OpenSession())
                {
                    using (IDbCommand command = session.Connection.CreateCommand())
                    {
                        command.CommandType = commandType;
                        // The pattern matches either a whole single-quoted literal or a bare
                        // colon, and literals are returned unchanged. With a prefix of @, "where
                        // Id = :Id and Tag = 'a:b'" becomes "where Id = @Id and Tag = 'a:b'".
                        command.CommandText = Regex.Replace(sql, "'[^']*'|:", match => match.Value == ":" ? driver.NamedPrefix : match.Value);
                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, object> parameter in parameters)
                            {
                                IDbDataParameter dataParameter = command.CreateParameter();
                                // Any colon is stripped from the key, so ":Id" and "Id" both yield
                                // the prefix followed by Id, matching the rewritten SQL text.
                                dataParameter.ParameterName = string.Format("{0}{1}", driver.NamedPrefix, parameter.Key.Replace(":", ""));
                                dataParameter.Value = parameter.Value;
                                command.Parameters.Add(dataParameter);
                            }
                        }
                        // ExecuteReader is used for every command type, so only row sets are
                        // returned; a statement without rows gives an empty list.
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                IDictionary<string, object> result = new Dictionary<string, object>();
                                // j caches FieldCount, which stays the same for every row of this
                                // reader.
                                for (int i = 0, j = reader.FieldCount; i < j; i++)
                                {
                                    // Dictionary.Add throws if two result columns share a name,
                                    // such as two joined tables that each return Id.
                                    result.Add(reader.GetName(i), reader.GetValue(i));
                                }
                                results.Add(result);
                            }
                        }
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// 执行一个 SQL 文本
        /// </summary>
        /// <remarks>
        /// SQL 中的参数将会替换为当前数据的参数前缀
        /// </remarks>
        /// <param name="sql">SQL 语句.<example>select * from Users where Id = :Id</example></param>
        /// <param name="parameters">参数字典</param>
        /// <returns>查询结果</returns>
        public IList<IDictionary<string, object>> Execute(string sql, IDictionary<string, object> parameters)
        {
            return this.Execute(CommandType.Text, sql, parameters);
        }
        /// <summary>
        /// 获取所有实体
        /// </summary>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        public IList<E> GetEntities()
        {
            // Empty filter and sort make the builder skip the where and order by clauses.
            return this.GetEntities("", "", null);
        }
        /// <summary>
        /// 查询并获取所有实体.
        /// </summary>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="sort">
        /// 排序语句，不含 ORDER 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        public IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters)
        {
            StringBuilder sql = new StringBuilder();
            // The entity's full type name is the HQL entity name, and the alias E lets filters and
            // sorts refer to E.Property.
            sql.AppendFormat("from {0} E", typeof(E));
            if (!string.IsNullOrEmpty(filter))
            {
                sql.AppendFormat(" where {0}", filter);
            }
            if (!string.IsNullOrEmpty(sort))
            {
                sql.AppendFormat(" order by {0}", sort);
            }
            // With no parameters, empty arrays are passed. Otherwise names[i] pairs with values[i]
            // because Keys and Values are copied in the dictionary's own enumeration order.
            string[] names = new string[0];
            object[] values = new object[0];
            if (parameters != null)
            {
                names = new String[parameters.Count];
                values = new object[parameters.Count];
                parameters.Keys.CopyTo(names, 0);
                parameters.Values.CopyTo(values, 0);
            }
            return this.HibernateTemplate.FindByNamedParam<E>(sql.ToString(), names, values);
        }
        /// <summary>
        /// 查询并获取所有实体.
        /// </summary>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="sort">
        /// 排序语句，不含 ORDER 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        /// <param name="count">数量.</param>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        public IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters, int count)
        {
            int totalCount = 0;
            // Page 1 with page size count returns the first count rows. The total-count query
            // still runs, and its result is discarded.
            return this.GetEntities(filter, sort, parameters, 1, count, out totalCount);
        }
        /// <summary>
        /// 查询并获取所有实体.
        /// </summary>
        /// <remarks>
        /// 执行两次数据库查询，第一次查询总量，第二次查询具体的数据.
        /// </remarks>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="sort">
        /// 排序语句，不含 ORDER 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        /// <param name="pageIndex">当前页.</param>
        /// <param name="pageSize">页大小.</param>
        /// <param name="count">结果数量.</param>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        public IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters, int pageIndex, int pageSize, out int count)
        {
            IList<E> entities = new List<E>();
            count = 0;
            StringBuilder sql = new StringBuilder();
            // The count query uses the same filter but no order by, since sorting does not change
            // the total.
            sql.AppendFormat("select count(*) from {0} E", typeof(E));
            if (!string.IsNullOrEmpty(filter))
            {
                sql.AppendFormat(" where {0}", filter);
            }
            // Uses the inherited Session directly, and PrepareQuery applies the template's query
            // settings before parameters are bound.
            NHibernate.IQuery countQuery = this.Session.CreateQuery(sql.ToString());
            this.HibernateTemplate.PrepareQuery(countQuery);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    // A null type lets the template infer the NHibernate type from the value.
                    this.HibernateTemplate.ApplyNamedParameterToQuery(countQuery, parameter.Key, parameter.Value, null);
                }
            }
            // HQL count(*) yields a long, which the next line casts to int.
            IList<long> counts = countQuery.List<long>();
            count = counts.Count > 0 ? (int)counts[0] : 0;
            sql = new StringBuilder();
            sql.AppendFormat("from {0} E", typeof(E));
            if (!string.IsNullOrEmpty(filter))
            {
                sql.AppendFormat(" where {0}", filter);
            }
            if (!string.IsNullOrEmpty(sort))
            {
                sql.AppendFormat(" order by {0}", sort);
            }
            NHibernate.IQuery query = this.Session.CreateQuery(sql.ToString());
            this.HibernateTemplate.PrepareQuery(query);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    this.HibernateTemplate.ApplyNamedParameterToQuery(query, parameter.Key, parameter.Value, null);
                }
            }
            // The first row index is (pageIndex - 1) * pageSize. For example, pageIndex 3 and
            // pageSize 20 skip 40 rows and return rows 41 to 60.
            entities = query.SetFirstResult((pageIndex - 1) * pageSize).SetMaxResults(pageSize).List<E>();
            return entities;
        }
        /// <summary>
        /// 获取实体.
        /// </summary>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="sort">
        /// 排序语句，不含 ORDER 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        /// <returns>
        /// 返回指定实体.
        /// </returns>
        public E GetEntity(string filter, string sort, IDictionary<string, object> parameters)
        {
            // Stays default(E) when nothing matches. Otherwise the full matching list is loaded
            // and the first row in sort order is returned.
            E entity = default(E);
            IList<E> entities = this.GetEntities(filter, sort, parameters);
            if (entities.Count > 0)
            {
                entity = entities[0];
            }
            return entity;
        }
        /// <summary>
        /// 获取实体.
        /// </summary>
        /// <param name="id">
        /// 主键 ID.
        /// </param>
        /// <returns>
        /// 返回指定实体.
        /// </returns>
        public E GetEntity(K id)
        {
            // Looks up by primary key and returns null when no row has that id.
            return this.HibernateTemplate.Get<E>(id);
        }
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        public void RemoveEntities(string filter, IDictionary<string, object> parameters)
        {
            // Matching entities are loaded and deleted one by one, so mapped delete behaviour
            // applies to each and N matches cost N deletes.
            IList<E> entities = this.GetEntities(filter, "", parameters);
            foreach (E entity in entities)
            {
                this.HibernateTemplate.Delete(entity);
            }
        }
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="ids">主键列表</param>
        public void RemoveEntities(IList<K> ids)
        {
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Ids", ids);
            // An empty id list returns without querying rather than building an empty in list.
            if (ids.Count > 0)
            {
                // The whole id list is bound as the single named parameter Ids inside the in
                // clause.
                this.RemoveEntities("Id in (:Ids)", parameters);
            }
        }
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="id">
        /// 主键 Id.
        /// </param>
        public void RemoveEntity(K id)
        {
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Id", id);
            // Goes through the filter path, so an id with no row deletes nothing instead of
            // failing.
            this.RemoveEntities("Id = :Id", parameters);
        }
        /// <summary>
        /// 保存实体.
        /// </summary>
        /// <param name="entity">
        /// 需要保存的实体.
        /// </param>
        public void SaveEntity(E entity)
        {
            // SaveOrUpdateCopy returns a separate persistent copy; only its Id is written back, so
            // the caller's instance gets any generated key but is not itself attached to the
            // session.
            entity.Id = ((E)this.HibernateTemplate.SaveOrUpdateCopy(entity)).Id;
        }
        #endregion
    }
}
