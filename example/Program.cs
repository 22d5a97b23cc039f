/*
 * Example that does Revit's part and no more: it builds a document on the Revit API stand-in
 * whose active view holds three pipes crossed by cut lines, sets Revit's language from the first
 * argument ("en" for English, otherwise Spanish), runs the command as Revit would, and prints its
 * Result and message.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace BelvaLin.Rutinas.Ejemplo
{
    public static class Program
    {
        // WPF, and so the command's form, needs a single-threaded apartment.
        [STAThread]
        public static void Main(string[] args)
        {
            Document doc = new Document();
            doc.ActiveView = doc.Agregar(new View());

            // Two pipes of 80 mm, one sized by number (in feet) and one by text, and one of 100 mm.
            AgregarTuberia(doc, 0, new Parameter("Tamaño", 80 / 304.8));
            AgregarTuberia(doc, 5, new Parameter("Tamaño", "80 mm"));
            AgregarTuberia(doc, 10, new Parameter("Tamaño", 100 / 304.8));

            // Two lines cross the pipes; the third is shorter than 1.5 ft and is left out.
            Element estilo = new Element { Name = "_PCI_S1" };
            AgregarLinea(doc, estilo, new XYZ(6, -1, 0), new XYZ(6, 11, 0));
            AgregarLinea(doc, estilo, new XYZ(14, -1, 0), new XYZ(14, 6, 0));
            AgregarLinea(doc, estilo, new XYZ(3, -0.5, 0), new XYZ(3, 0.5, 0));

            UIApplication uiApp = new UIApplication
            {
                Application = new Application { Language = args.Length > 0 && args[0] == "en" ? LanguageType.English_USA : LanguageType.Spanish },
            };
            uiApp.ActiveUIDocument = new UIDocument(doc) { Application = uiApp };

            string message = "";
            Result resultado = new CorteLineasCommand().Execute(new ExternalCommandData { Application = uiApp }, ref message, new ElementSet());
            Console.WriteLine("Result: " + resultado);
            Console.WriteLine("Message: " + message);
        }

        private static void AgregarTuberia(Document doc, double y, Parameter tamano)
        {
            Pipe tuberia = new Pipe { Location = new LocationCurve { Curve = Line.CreateBound(new XYZ(0, y, 0), new XYZ(20, y, 0)) } };
            tuberia.Parametros.Add(tamano);
            doc.Agregar(tuberia);
        }

        private static void AgregarLinea(Document doc, Element estilo, XYZ inicio, XYZ fin)
        {
            doc.Agregar(new CurveElement { GeometryCurve = Line.CreateBound(inicio, fin), LineStyle = estilo });
        }
    }
}
