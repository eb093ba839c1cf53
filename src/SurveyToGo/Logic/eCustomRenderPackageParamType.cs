/*
 * Custom render package parameter types: String 0, Integer 1, Decimal 2.
 */
using System;

namespace SurveyToGo.Logic
{
    public enum eCustomRenderPackageParamType
    {
        String = 0,
        Integer = 1,
        Decimal = 2,
    }
}
