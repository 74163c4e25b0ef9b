/*
 * Declares an exception class derived from Exception whose second constructor passes its string
 * argument to the base as the message.
 */
using System;

namespace Hyperspectral.Expections
{

    /// <summary>
    /// 传入参数异常
    /// </summary>
    public class InvalidArgumentsException : Exception
    {
        public InvalidArgumentsException()
        {
        }
        public InvalidArgumentsException(string err)
            : base(err)
        {
        }
    }
}
