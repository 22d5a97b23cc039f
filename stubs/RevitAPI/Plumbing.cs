/*
 * Stand-in for Revit's plumbing and fitting API (Autodesk.Revit.DB.Plumbing, Autodesk.Revit.Creation),
 * not Revit: pipes are straight MEP curves, a break really splits the pipe's line in two, and a
 * union fitting is a new element in the document.
 */
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        internal override BuiltInCategory Categoria
        {
            get { return BuiltInCategory.OST_PipeCurves; }
        }
    }

    public static class PlumbingUtils
    {
        /// <summary>
        /// The pipe keeps the part from its start to the point; the new pipe, with the same
        /// parameters, runs from the point to the old end. A point not strictly inside the pipe's
        /// line throws.
        /// </summary>
        public static ElementId BreakCurve(Document document, ElementId pipeId, XYZ ptBreak)
        {
            Pipe tuberia = (Pipe)document.GetElement(pipeId);
            LocationCurve ubicacion = (LocationCurve)tuberia.Location;
            XYZ inicio = ubicacion.Curve.GetEndPoint(0);
            XYZ fin = ubicacion.Curve.GetEndPoint(1);
            XYZ direccion = fin - inicio;
            double t = (ptBreak - inicio).DotProduct(direccion) / direccion.DotProduct(direccion);
            if (t <= 0 || t >= 1 || (inicio + direccion * t).DistanceTo(ptBreak) > 1e-6)
            {
                throw new ArgumentException("The point is not on the pipe.");
            }

            ubicacion.Curve = Line.CreateBound(inicio, ptBreak);
            Pipe piezaNueva = new Pipe { Location = new LocationCurve { Curve = Line.CreateBound(ptBreak, fin) } };
            piezaNueva.Parametros.AddRange(tuberia.Parametros);
            return document.Agregar(piezaNueva).Id;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document documento;

        internal Document(DB.Document documento)
        {
            this.documento = documento;
        }

        public Element NewUnionFitting(Connector connector1, Connector connector2)
        {
            return documento.Agregar(new Element());
        }
    }
}
