namespace Agile.Framework.Entity
{
    /// <summary>
    /// 实体接口.
    /// </summary>
    /// <typeparam name="K">主键类型.</typeparam>
    public interface IEntity<K>
    {
        /// <summary>
        /// 获取或设置主键.
        /// </summary>
        K Id { get; set; }
    }
}
