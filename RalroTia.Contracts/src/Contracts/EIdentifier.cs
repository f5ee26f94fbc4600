/*
 * Tags that tell which measured value a drawn line stands for; IDimensionLineGeometry.ID and
 * IPerimeterGeometry.ID each hold one. Every member has an explicit number, so inserting a member
 * does not shift the values of the others.
 */
namespace RalroTia.Contracts
{
    public enum EIdentifier
    {
        ColumnWidth = 0,
        ColumnHeight = 1,
        ColumnDiameter = 2,
        EdgeDistanceHorizontal = 3,
        EdgeDistanceVertical = 4,

        LengthOfInfluence = 5,
        Wallthickness = 6,
        u0 = 7,
        u1 = 8,
        u1Star = 9,
        uOut = 10,


        RectangularOpeningDistanceHorizontal = 11,
        CircularOpeningDistanceHorizontal = 12,
        RectangularOpeningDistanceVertical = 13,
        CircularOpeningDistanceVertical = 14,
        OpeningWidth = 15,
        OpeningHeight = 16,
        OpeningDiameter = 17,
        SlabTopConcreteCover = 18,
        SlabBottomConcreteCover = 19,
        EffectiveHeight = 20,
        AnchorDistance = 21,
        AnchorHeight = 22,
        SlabHeight = 23,
        ax = 24,
        ay = 25,
        RailDistance = 26,
    }
}
