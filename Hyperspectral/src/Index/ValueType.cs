/*
 * Declares an enum with two members, 波长反射率值 and 常数范围值, which take the values 0 and 1.
 */
using System;

namespace Hyperspectral.Index
{
    public enum ValueType
    {
        波长反射率值,
        常数范围值
    }
}
