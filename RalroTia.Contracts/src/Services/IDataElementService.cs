/*
 * Extends the SellaVia data element service with adding models and structure elements, replacing
 * and copying elements, a membership test and the root structure data; the model overload of Add
 * defaults doSelect to true.
 */
using SellaVia.Common;
using SellaVia.Data;

namespace RalroTia.Services
{
    public interface IDataElementService : SellaVia.Services.IDataElementService
    {
        void ReplaceDataElement(StructureElement oldElement, StructureElement newElement);
        void CopyDataElement();
        void Add(IModel model, bool doSelect = true);
        void Add(StructureElement element);
        void Add(StructureElement element, bool doSelect);
        bool Constains(SellaVia.Data.DataElement element);
        StructureElement GetCurrentComponentElement(SellaVia.Data.DataElement element);
        StructureData Root { get; }
    }
}
