/*
 * Declares an exception class derived from Exception that has a parameterless constructor and one
 * that passes a message to the base.
 */
using System;

namespace Hyperspectral.Expections
{

    /// <summary>
    /// 数据类型异常
    /// </summary>
    public class DataTypeExpection : Exception
    {
        public DataTypeExpection()
        {
        }
        public DataTypeExpection(string message)
            : base(message)
        {
        }
    }
}
