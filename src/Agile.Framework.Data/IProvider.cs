using System.Collections.Generic;
using System.Linq;
using System.Data;

using Agile.Framework.Entity;

namespace Agile.Framework.Data
{
    /// <summary>
    /// 数据控制器接口.
    /// </summary>
    /// <typeparam name="E">实体类.</typeparam>
    /// <typeparam name="K">主键类型.</typeparam>
    public interface IProvider<E, K> where E : IEntity<K>
    {
        /// <summary>
        /// 获取或设置数据表或列添加的前缀.
        /// </summary>
        string Prefix { get; set; }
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
        IList<IDictionary<string, object>> Execute(CommandType commandType, string sql, IDictionary<string, object> parameters);
        /// <summary>
        /// 执行一个 SQL 文本
        /// </summary>
        /// <remarks>
        /// SQL 中的参数将会替换为当前数据的参数前缀
        /// </remarks>
        /// <param name="sql">SQL 语句.<example>select * from Users where Id = :Id</example></param>
        /// <param name="parameters">参数字典</param>
        /// <returns>查询结果</returns>
        IList<IDictionary<string, object>> Execute(string sql, IDictionary<string, object> parameters);
        /// <summary>
        /// 获取所有实体
        /// </summary>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        IList<E> GetEntities();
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
        IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters);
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
        IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters, int count);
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
        /// <param name="pageIndex">当前页.</param>
        /// <param name="pageSize">页大小.</param>
        /// <param name="count">结果数量.</param>
        /// <returns>
        /// 返回实体集合.
        /// </returns>
        IList<E> GetEntities(string filter, string sort, IDictionary<string, object> parameters, int pageIndex, int pageSize, out int count);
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
        E GetEntity(string filter, string sort, IDictionary<string, object> parameters);
        /// <summary>
        /// 获取实体.
        /// </summary>
        /// <param name="id">
        /// 主键 ID.
        /// </param>
        /// <returns>
        /// 返回指定实体.
        /// </returns>
        E GetEntity(K id);
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="filter">
        /// 查询过滤语句，不含 WHERE 关键字.
        /// </param>
        /// <param name="parameters">参数字典.</param>
        void RemoveEntities(string filter, IDictionary<string, object> parameters);
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="ids">主键列表</param>
        void RemoveEntities(IList<K> ids);
        /// <summary>
        /// 移除实体.
        /// </summary>
        /// <param name="id">
        /// 主键 Id.
        /// </param>
        void RemoveEntity(K id);
        /// <summary>
        /// 保存实体.
        /// </summary>
        /// <param name="entity">
        /// 需要保存的实体.
        /// </param>
        void SaveEntity(E entity);
    }
}
