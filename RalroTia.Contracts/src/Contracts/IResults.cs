using System.ComponentModel;
using SellaVia.Math;
using SellaVia.Measurement;
namespace RalroTia.Contracts
{
    /// <summary>
    /// Common base of the ACI 318 and AS 3600 result contracts.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IResults
    {
        // hier die Basic-Interface, wovon diverse Normen Results (ACI-318, AS3600)
        // erben

        bool IsSuccessful { get; }
    }
}
