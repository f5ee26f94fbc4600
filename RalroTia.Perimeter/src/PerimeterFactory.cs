/*
 * Routes perimeter requests by the model's design code to one of three static calculation objects,
 * for EC2UK, AS3600 and ACI318, and returns null for any other code. The calculation objects are
 * created once and shared by all callers, so any state on them, such as the EC2 curving flag, is
 * global. Cruciform, u0 and u1Star requests always go to the EC2 object whatever the design code.
 */
using RalroTia.Contracts;
using RalroTia.Perimeter;
using System.Collections.Generic;


namespace RalroTia.Perimeter
{
    /// <summary>
    /// 周长工厂的类别
    /// </summary>
    public static class PerimeterFactory
    {
        static Calculation_EC2 calculation_EC2 = new Calculation_EC2();
        static Calculation_AS3600 calculation_AS3600 = new Calculation_AS3600();
        static Calculation_ACI318 calculation_ACI318 = new Calculation_ACI318();
        /// <summary>
        /// Setting this changes BecomeCurved on the shared EC2 instance and affects every later EC2
        /// angular perimeter in the process.
        /// </summary>
        public static bool BecomeCurved_out
        {
            get => calculation_EC2.BecomeCurved;
            set => calculation_EC2.BecomeCurved = value;
        }
        public static IPerimeter CreatePerimeter(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            switch (model.DesignCode)
            {

                case EDesignCode.EC2UK:
                    return calculation_EC2.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
                case EDesignCode.AS3600:
                    return calculation_AS3600.CreatePerimeter(model, ls, takeOpeningsIntoAccount);
                case EDesignCode.ACI318:
                    return calculation_ACI318.CreatePerimeter(model, ls, takeOpeningsIntoAccount);

            }
            return null;
        }

        /// <summary>
        /// Uses the same dispatch as CreatePerimeter; for EC2UK the result also passes through the
        /// curving step in Calculation_EC2.
        /// </summary>
        public static IPerimeter CreatePerimeter_Angular(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            switch (model.DesignCode)
            {
                case EDesignCode.EC2UK:
                    return calculation_EC2.CreatePerimeter_Angular(model, ls, positionAndDirection);
                case EDesignCode.AS3600:
                    return calculation_AS3600.CreatePerimeter_Angular(model, ls, positionAndDirection);
                case EDesignCode.ACI318:
                    return calculation_ACI318.CreatePerimeter_Angular(model, ls, positionAndDirection);

            }
            return null;
        }

        public static IPerimeter CreatePerimeter_Cruciform(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {

            return calculation_EC2.CreatePerimeter_Cruciform(model, ls, positionAndDirection, sr0, ls_prov);
        }

        public static IPerimeter CreatePerimeter_u0(IGeometryModel model, bool takeOpeningsIntoAccount = true)
        {
            return calculation_EC2.CreatePerimeter_u0(model, takeOpeningsIntoAccount);
        }

        public static IPerimeter CreatePerimeter_u1Star(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            return calculation_EC2.CreatePerimeter_u1Star(model, ls, takeOpeningsIntoAccount);
        }

        /// <summary>
        /// EC2UK has no arrangement-based minimum and gets null. AS3600 and ACI318 are called with
        /// takeOpeningsIntoAccount set to true.
        /// </summary>
        public static IPerimeter Create_MinPerimeterFromArrangement_Angular(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow)
        {
            switch (model.DesignCode)
            {
                case EDesignCode.EC2UK:
                    return null;
                case EDesignCode.AS3600:
                    return calculation_AS3600.Create_MinPerimeterFromArrangement_Angular(model, ls, arrangement, anchorRow, true);
                case EDesignCode.ACI318:
                    return calculation_ACI318.Create_MinPerimeterFromArrangement_Angular(model, ls, arrangement, anchorRow, true);

            }
            return null;


        }
    }
}
