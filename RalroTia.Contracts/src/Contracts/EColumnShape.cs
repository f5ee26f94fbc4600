/*
 * Column cross-section shapes; IColumn.Shape and IGeometryModel.ColumnType each hold one.
 */
namespace RalroTia.Contracts
{
    public enum EColumnShape
    {
        Rectangular,
        Circular,
        Oval,
        L   
    }
}
