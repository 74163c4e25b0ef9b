using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 指数
    /// </summary>
    public abstract class Index
    {
        /// <summary>
        /// 获取指数参数
        /// </summary>
        public abstract List<IndexParam> GetIndexParams();
        /// <summary>
        /// 获取指数描述中文
        /// </summary>
        /// <returns></returns>
        public abstract string DescriptionZH();

        /// <summary>
        /// 获取指数描述英文
        /// </summary>
        /// <returns></returns>
        public abstract string DescriptionEN();
    }


    /// <summary>
    /// 指数参数
    /// </summary>
    public class IndexParam
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 波长反射率值，常数范围值
        /// </summary>
        public ValueType ValueType { get; set; } = ValueType.波长反射率值;
        /// <summary>
        /// 波长反射率值是查找波长附近的反射率值，常数范围值是取一范围值求其均值
        /// </summary>
        public float Value { get; set; }
        /// <summary>
        /// 参数中文描述
        /// </summary>
        public string DescriptionZH { get; set; }
        /// <summary>
        /// 参数英文描述
        /// </summary>
        public string DescriptionEN { get; set; }

    }
}
