/*
 * Footnotes a parts list can carry; its single member matches an EErrorID member by name.
 */
namespace RalroTia.Contracts
{
    public enum EPartslistFootnotes
    {
        The_required_stud_length_cannot_be_manufactured_by_Meldator_within_the_UK
    }
}
