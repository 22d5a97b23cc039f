/*
 * Stand-in for Revit's database API (Autodesk.Revit.DB), not Revit: a plain in-memory model with
 * only the types and members that the add-in, its example and its tests call. Geometry is real
 * vector maths; elements live in a Document list and are found by id and category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_PipeCurves,
        OST_Lines
    }

    public enum StorageType
    {
        Double,
        String
    }

    public enum ConnectorType
    {
        End
    }

    public enum TagMode
    {
        TM_ADDBY_CATEGORY
    }

    public enum TagOrientation
    {
        Horizontal,
        Vertical
    }

    public class XYZ
    {
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b)
        {
            return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static XYZ operator -(XYZ a, XYZ b)
        {
            return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static XYZ operator *(XYZ a, double factor)
        {
            return new XYZ(a.X * factor, a.Y * factor, a.Z * factor);
        }

        public double DotProduct(XYZ otro)
        {
            return X * otro.X + Y * otro.Y + Z * otro.Z;
        }

        public XYZ CrossProduct(XYZ otro)
        {
            return new XYZ(Y * otro.Z - Z * otro.Y, Z * otro.X - X * otro.Z, X * otro.Y - Y * otro.X);
        }

        public double GetLength()
        {
            return Math.Sqrt(DotProduct(this));
        }

        public double DistanceTo(XYZ otro)
        {
            return (this - otro).GetLength();
        }

        public XYZ Normalize()
        {
            return this * (1 / GetLength());
        }
    }

    /// <summary>
    /// Only bound straight curves exist in this stand-in, so a curve is its two end points.
    /// </summary>
    public abstract class Curve
    {
        private readonly XYZ[] extremos;

        internal Curve(XYZ inicio, XYZ fin)
        {
            extremos = new[] { inicio, fin };
        }

        public double Length
        {
            get { return extremos[0].DistanceTo(extremos[1]); }
        }

        public XYZ GetEndPoint(int index)
        {
            return extremos[index];
        }

        /// <summary>
        /// A normalized parameter runs from 0 to 1; a raw one is a length from the start point.
        /// </summary>
        public XYZ Evaluate(double parameter, bool normalized)
        {
            XYZ direccion = extremos[1] - extremos[0];
            return extremos[0] + direccion * (normalized ? parameter : parameter / direccion.GetLength());
        }
    }

    public class Line : Curve
    {
        private Line(XYZ inicio, XYZ fin) : base(inicio, fin)
        {
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            return new Line(endpoint1, endpoint2);
        }
    }

    /// <summary>
    /// Compares by value, so ids can be grouped and looked up.
    /// </summary>
    public class ElementId
    {
        private readonly int valor;

        public ElementId(int id)
        {
            valor = id;
        }

        public override bool Equals(object obj)
        {
            return obj is ElementId otro && otro.valor == valor;
        }

        public override int GetHashCode()
        {
            return valor;
        }
    }

    public class Location
    {
    }

    public class LocationCurve : Location
    {
        public Curve Curve { get; set; }
    }

    public class Parameter
    {
        private readonly object valor;

        public Parameter(string nombre, double valorInterno)
        {
            Nombre = nombre;
            valor = valorInterno;
        }

        public Parameter(string nombre, string texto)
        {
            Nombre = nombre;
            valor = texto;
        }

        internal string Nombre { get; }

        public StorageType StorageType
        {
            get { return valor is double ? StorageType.Double : StorageType.String; }
        }

        public double AsDouble()
        {
            return valor is double d ? d : 0;
        }

        public string AsString()
        {
            return valor as string;
        }

        /// <summary>
        /// Text parameters already hold their value as shown to the user.
        /// </summary>
        public string AsValueString()
        {
            return AsString();
        }
    }

    public class Element
    {
        public ElementId Id { get; internal set; }

        public string Name { get; set; }

        public Location Location { get; set; }

        /// <summary>
        /// Not in Revit's API: the parameters that LookupParameter searches by name.
        /// </summary>
        public List<Parameter> Parametros { get; } = new List<Parameter>();

        internal virtual BuiltInCategory Categoria
        {
            get { return BuiltInCategory.INVALID; }
        }

        public Parameter LookupParameter(string name)
        {
            return Parametros.FirstOrDefault(p => p.Nombre == name);
        }
    }

    public class View : Element
    {
    }

    public class CurveElement : Element
    {
        public Curve GeometryCurve { get; set; }

        public Element LineStyle { get; set; }

        internal override BuiltInCategory Categoria
        {
            get { return BuiltInCategory.OST_Lines; }
        }
    }

    public class Connector
    {
        internal Connector(XYZ origen)
        {
            Origin = origen;
        }

        public XYZ Origin { get; }

        public ConnectorType ConnectorType
        {
            get { return ConnectorType.End; }
        }
    }

    public class ConnectorManager
    {
        public List<Connector> Connectors { get; } = new List<Connector>();
    }

    /// <summary>
    /// Its connectors are computed from its current curve: one End connector at each end.
    /// </summary>
    public class MEPCurve : Element
    {
        public ConnectorManager ConnectorManager
        {
            get
            {
                Curve curva = (Location as LocationCurve)?.Curve;
                if (curva == null)
                {
                    return null;
                }

                ConnectorManager gestor = new ConnectorManager();
                gestor.Connectors.Add(new Connector(curva.GetEndPoint(0)));
                gestor.Connectors.Add(new Connector(curva.GetEndPoint(1)));
                return gestor;
            }
        }
    }

    public class Reference
    {
        public Reference(Element element)
        {
        }
    }

    public class IndependentTag : Element
    {
        public static IndependentTag Create(Document document, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt)
        {
            return document.Agregar(new IndependentTag());
        }
    }

    public class ElementSet
    {
    }

    public class Document
    {
        private readonly List<Element> elementos = new List<Element>();

        public Document()
        {
            Create = new Creation.Document(this);
        }

        public View ActiveView { get; set; }

        public Creation.Document Create { get; }

        internal IEnumerable<Element> Elementos
        {
            get { return elementos; }
        }

        public Element GetElement(ElementId id)
        {
            return elementos.FirstOrDefault(e => e.Id.Equals(id));
        }

        /// <summary>
        /// Not in Revit's API: adds an element to the model and gives it the next id.
        /// </summary>
        public T Agregar<T>(T elemento) where T : Element
        {
            elemento.Id = new ElementId(elementos.Count + 1);
            elementos.Add(elemento);
            return elemento;
        }
    }

    /// <summary>
    /// Enumerates all the document's elements, whatever the view; the model has no element types, so
    /// WhereElementIsNotElementType keeps them all.
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elementos;

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            elementos = document.Elementos;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            elementos = elementos.Where(e => e.Categoria == category);
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            return this;
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return elementos.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Changes apply at once; the stand-in neither checks for an open transaction nor rolls back.
    /// </summary>
    public class Transaction : IDisposable
    {
        public Transaction(Document document, string name)
        {
        }

        public void Start()
        {
        }

        public void Commit()
        {
        }

        public void Dispose()
        {
        }
    }

    public class ForgeTypeId
    {
    }

    public static class UnitTypeId
    {
        public static readonly ForgeTypeId Millimeters = new ForgeTypeId();
    }

    /// <summary>
    /// Internal units are feet; only millimetres are converted.
    /// </summary>
    public static class UnitUtils
    {
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            if (unitTypeId != UnitTypeId.Millimeters)
            {
                throw new ArgumentException("Only millimetres are converted.");
            }

            return value / 304.8;
        }
    }
}
