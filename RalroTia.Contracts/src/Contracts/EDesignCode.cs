/*
 * Design codes a calculation can follow; IDesignCode.Id and IGeometryModel.DesignCode hold one.
 */
namespace RalroTia.Contracts
{
    public enum EDesignCode
    {
        EC2UK,
        AS3600,
        ACI318
    }
}
