namespace FentaVan.Bindings
{
    /// <summary>
    /// Direction in which a binding node transfers values between its source and its target.
    /// <c>ForceTargetUpdate</c> pushes source to target in every mode.
    /// </summary>
    public enum BindingMode
    {
        /// <summary>Source changes are written to the target; a binding made two-way (AddTwoWay) also
        /// writes target changes to the source.</summary>
        OneWay,

        /// <summary>Source changes are written to the target and target changes to the source.</summary>
        TwoWay,

        /// <summary>Nothing is transferred automatically; only ForceTargetUpdate writes the target.</summary>
        OneTime,

        /// <summary>Target changes are written to the source.</summary>
        OneWayToSource,

        /// <summary>Target changes are written to the source and source changes to the target (as
        /// <see cref="TwoWay"/>).</summary>
        TargetToSource,

        /// <summary>Suspended: nothing is transferred automatically, ForceTargetUpdate still works.</summary>
        Sleep
    }
}
