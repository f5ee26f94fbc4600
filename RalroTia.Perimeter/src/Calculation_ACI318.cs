using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 计算过程。
    /// </summary>
    class Calculation_ACI318 : Calculation_AS3600
    {
        
    }
}
