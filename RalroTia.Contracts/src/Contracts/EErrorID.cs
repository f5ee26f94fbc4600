namespace RalroTia.Contracts
{
    /// <summary>
    /// Calculation error codes; values are explicit so stored or compared numbers stay stable.
    /// </summary>
    public enum EErrorID
    {
        /// <summary>
        /// Zero means the calculation finished without an error.
        /// </summary>
        None = 0,

        EC2_vEd0_GT_vRd_max = 1,
        EC2_vEd1_GT_vRdc_max = 2,

        EC2_uOut_Angular_not_found = 3,

        EC2_PositionAndDirection_not_found = 4,
        EC2_u_out_prov_LT_out_req = 5,
        EC2_dA_LT_null = 6,
        EC2_u0_EQ_0 = 7,

        AS3600_V_GT_PhiVu_max = 8,
        AS3600_VEd_GT_Phi_x_Vu0_out = 9,
        AS3600_Arrangement_not_found = 10,
        AS3600_NoAnchordiameterAvailable = 11,

        ACI318_vu_GT_vmax = 12,
        ACI318_Arrangement_not_found = 13,
        ACI318_vu_out_GT_Phi_x_vc_out = 14,
        ACI318_NoAnchordiameterAvailable = 15,
        ACI318_NoLength_lx1 = 16,
        ACI318_NoLength_ly1 = 17,

        /// <summary>
        /// Shares its name with a parts list footnote, so both enums stay aligned.
        /// </summary>
        The_required_stud_length_cannot_be_manufactured_by_Meldator_within_the_UK = 18,

        /// <summary>
        /// Appended last with its own value so earlier numbers do not shift.
        /// </summary>
        AS3600_NumberOfStud_Greater_12 = 19,

        NoMinimumShearReinforcementRequired = 20,
        Arrangement_TopStudCountNotInWidth = 21,
        Arrangement_SmearingLoadError = 22,
        Arrangement_no_arrangement_found = 23,
        Arrangement_no_design_proof_possible_with_diameter_smaller_25mm = 24,
        MinimumAnchorlengthUndercut = 25,
        MaximumAnchorlengthExceeded = 26,
        NoStudArrangementFound = 27,
        Another = 28,
        UnableToFitAnchorsInside = 29,
        UnableToFitAnchorsWithSpacing = 30,
        UnableToFitSomeAnchorsInside = 31,
        /// <summary>
        /// The studs had to be set closer than required to stay within the manufacturing limits;
        /// the design still holds.
        /// </summary>
        EC2_StudSpacingBelowRequired_ManufacturingLimit = 32,
        /// <summary>
        /// The studs had to be made higher than required to stay within the manufacturing limits;
        /// the design still holds.
        /// </summary>
        EC2_StudHeightAboveRequired_ManufacturingLimit = 33,

    }
}
