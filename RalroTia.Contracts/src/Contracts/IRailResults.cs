/*
 * Exposes read-only rail and stud counts and dimensions for one rail result, with lengths carried
 * as Linear measurement values and the system reference and marking as strings.
 */
using System.ComponentModel;
using SellaVia.Measurement;


namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRailResults
    {    

        #region Properties

        int RailCount { get; }
        Linear RailLength { get; }
        int StudCount { get; }
        Linear StudHeight { get; }
        Linear StudDiameter { get; }
        Linear StudDistance { get; }

        string SystemReference { get; }
        string Marking { get;  }

        #endregion

    }
}
