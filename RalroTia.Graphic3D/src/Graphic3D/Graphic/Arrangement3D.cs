/*
 * Rebuilds the rail models from the arrangement in a 3D geometry, with a fresh Rail3D for each
 * rail on every Update. The list is left empty when any level of the input is null or there are no
 * rails.
 */
using devDept.Eyeshot.Entities;
using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Graphic3D.Graphic
{
    class Arrangement3D
    {
        private List<Rail3D> _rails = new List<Rail3D>();
        public Arrangement3D(IGeometry3D geometry3D)
        { }

        public List<Rail3D> Rails => _rails;

        public void Update(IGeometry3D geometry3D)
        {
            _rails.Clear();
            if (geometry3D == null || geometry3D.Arrangement == null || geometry3D.Arrangement.Rails == null || geometry3D.Arrangement.Rails.Count() == 0)
                return;

            foreach (IRail3DGeometry item in geometry3D.Arrangement.Rails)
            {
                Rail3D railTemp = new Rail3D();
                // Only a rail's first anchor geometry key is used, so each rail must list at least
                // one key.
                IAnchorGeometry anchorGeo = geometry3D.Arrangement.AnchorGeometries[item.AnchorGeometries[0]];
                railTemp.Update(item, anchorGeo);
                _rails.Add(railTemp);
            }
        }
    }
}
