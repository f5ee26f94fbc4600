/*
 * Rail layouts; auto is member 0, so default(ERalrotiaLayout) gives auto.
 */
namespace RalroTia.Contracts
{
    public enum ERalrotiaLayout
    {
        auto,                        
        Radial_30,                   
        Radial_45,
        Cruciform
    }
}
