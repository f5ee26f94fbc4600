/*
 * Fills a picture with header text for a column's reinforcement result: a column title, then a
 * general title, then one line per main, secondary and distribution rail, each line placed 120
 * units below the one before.
 */
using FentaVan.ViewGraphic;
using RalroTia.Contracts;

namespace RalroTia.Graphic2D
{
    class DXFHeader : vp_PartPicture
    {
        public DXFHeader(vp_Viewport viewport)
            : base(viewport)
        {

        }


        /// <summary>
        /// Rebuilds all text on each call. When results is null, is not IEC2Results or has no main
        /// rails, only the column title remains.
        /// </summary>
        public void Refresh(IResults results, string columnName)
        { 
            
            this.Clear();
            var columnText = new vp_Text();
            this.Add(columnText);
            columnText.SetValue(0, 0, "Column " + columnName);

            if (results == null)
            {
                return;
            }

            IEC2Results ec2Results = results as IEC2Results;    
            if (ec2Results == null || ec2Results.MainRails == null || ec2Results.MainRails.Count == 0)
            {
                return;
            }


            // Lines step down by 120. Example: with two main rails and one secondary rail, the
            // texts land at y = 0, -120, -240, -360 and -480.
            var space = -120d;

            var y = space;

            var generalText = new vp_Text();
            this.Add(generalText);
            generalText.SetValue(0, y, "Weltetor Ralrotia Punching Shear Reinforcement");

            foreach (var rail in ec2Results.MainRails)
            {
                y += space;

                var railText = new vp_Text();
                this.Add(railText);
                railText.SetValue(0, y, string.Format("{0} Main rails: {1} No. {2}",rail.Marking, rail.RailCount, rail.SystemReference));
            
            }


            // Secondary and distribution rails are optional; a null list simply adds no lines.
            if (ec2Results.SecondaryRails != null)
            {
                foreach (var rail in ec2Results.SecondaryRails)
                {
                    y += space;

                    var railText = new vp_Text();
                    this.Add(railText);
                    railText.SetValue(0, y, string.Format("{0} Secondary rails: {1} No. {2}", rail.Marking, rail.RailCount, rail.SystemReference));

                }
            }


            if (ec2Results.ConstructiveRails != null)
            {
                foreach (var rail in ec2Results.ConstructiveRails)
                {
                    y += space;

                    var railText = new vp_Text();
                    this.Add(railText);
                    railText.SetValue(0, y, string.Format("{0} Distribution rails: {1} No. {2}", rail.Marking, rail.RailCount, rail.SystemReference));

                }
            }
        }
    }
}
