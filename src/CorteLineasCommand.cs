/*
 * Splits pipes of one diameter in the active view wherever they cross straight drawn lines of a
 * named style, and reports the counts. The command entry point hands off to a routine that works
 * in this order: read user settings from a form, collect matching pipes and cut lines, then break
 * and join the pipes in one transaction, tag the pieces in a second transaction, and show a
 * summary. Helper methods do the plan-view intersection maths, pick out pipe end connectors, and
 * parse numbers from form fields and size parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BelvaLin.Rutinas
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CorteLineasCommand : IExternalCommand
    {
        /// <summary>
        /// Cut parameters along a pipe must lie strictly between these bounds, so points within
        /// 0.1% of either pipe end are ignored rather than producing near-zero-length pieces.
        /// </summary>
        private const double ParametroMinimo = 0.001;
        private const double ParametroMaximo = 0.999;
        /// <summary>
        /// In Revit internal units (feet), matching the "ft" shown in the no-results dialog;
        /// shorter cut lines are dropped before any intersection is tried.
        /// </summary>
        private const double LongitudMinimaLinea = 1.5;
        /// <summary>
        /// Feet; two end connectors closer than this are treated as the two faces of one split.
        /// </summary>
        private const double DistanciaConectorCercano = 0.01;
        /// <summary>
        /// Compared with strict less-than, so a size exactly 0.5 mm off the target does not match.
        /// </summary>
        private const double ToleranciaDiametroMm = 0.5;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            // A user cancel inside the routine maps to Cancelled; any other exception becomes the
            // Revit failure message.
            try
            {
                Ejecutar(uiDoc);
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Throws on cancel or error and lets the command entry point map that to a result; both
        /// transactions are opened here, so it must run in a context where model changes are
        /// allowed.
        /// </summary>
        public static void Ejecutar(UIDocument uidoc)
        {
            Document doc = uidoc.Document;
            View vistaActiva = doc.ActiveView;

            Idioma idioma = Localizacion.ObtenerIdioma(uidoc);

            // The "texto" and "booleano" entries are read back by position below, so their order
            // here fixes which index holds the diameter, line style, X offset, Y offset and
            // orientation.
            List<object[]> campos = new List<object[]>
            {
                new object[] { "titulo", Localizacion.Texto(idioma, "CorteLineas.TituloFormulario") },
                new object[] { "icono", "BelvaLin.Rutinas.Recursos.IconoCorteLineas.png" },
                new object[] { "logo", "BelvaLin.Rutinas.Recursos.LogoCorteLineas.png" },
                new object[] { "texto", Localizacion.Texto(idioma, "CorteLineas.EtiquetaDiametro"), "80" },
                new object[] { "texto", Localizacion.Texto(idioma, "CorteLineas.EtiquetaLineasCorte"), "_PCI_S1" },
                new object[] { "texto", Localizacion.Texto(idioma, "CorteLineas.EtiquetaDesfaseX"), "0.5" },
                new object[] { "texto", Localizacion.Texto(idioma, "CorteLineas.EtiquetaDesfaseY"), "0.5" },
                new object[] { "booleano", Localizacion.Texto(idioma, "CorteLineas.EtiquetaOrientacion"), true },
            };

            List<object> resultado = MotorWpf.Mostrar(uidoc, campos);
            // A null result is treated as the form being dismissed, and nothing is changed.
            if (resultado == null)
            {
                return;
            }

            string diametroStr = Convert.ToString(resultado[0]);
            string nombreLineasCorte = Convert.ToString(resultado[1]);
            // Unparseable offset text becomes 0, which places the tag exactly at the pipe
            // midpoint.
            double desfaseX = ParsearDoubleSeguro(resultado[2]);
            double desfaseY = ParsearDoubleSeguro(resultado[3]);
            // Anything other than a boolean true, including null, selects vertical tags.
            bool orientacionHorizontal = resultado[4] is bool b && b;
            // An unparseable diameter becomes 0 mm, which normally matches no pipe and leads to
            // the no-results dialog.
            double diametroObjetivoMm = ParsearDoubleSeguro(diametroStr);

            List<Autodesk.Revit.DB.Plumbing.Pipe> tuberias = new FilteredElementCollector(doc, vistaActiva.Id)
                .OfCategory(BuiltInCategory.OST_PipeCurves)
                .WhereElementIsNotElementType()
                .OfType<Autodesk.Revit.DB.Plumbing.Pipe>()
                .Where(p => CoincideTamano(p, diametroObjetivoMm))
                .ToList();

            // Style names are compared exactly; arcs and other non-line curves become null and are
            // discarded, as are lines shorter than the minimum length.
            List<Line> lineasCorte = new FilteredElementCollector(doc, vistaActiva.Id)
                .OfCategory(BuiltInCategory.OST_Lines)
                .WhereElementIsNotElementType()
                .OfType<CurveElement>()
                .Where(l => l.LineStyle != null && l.LineStyle.Name == nombreLineasCorte)
                .Select(l => l.GeometryCurve as Line)
                .Where(l => l != null && l.Length >= LongitudMinimaLinea)
                .ToList();

            // Both counts are shown so the user can tell whether the size filter or the line style
            // found nothing.
            if (tuberias.Count == 0 || lineasCorte.Count == 0)
            {
                TaskDialog.Show(Localizacion.Texto(idioma, "CorteLineas.TituloDialogo"), Localizacion.Texto(idioma, "CorteLineas.MensajeSinResultados") + "\n"
                    + $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaTuberiasTamano")} = \"{diametroObjetivoMm} mm\": {tuberias.Count}\n"
                    + $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaLineasEstilo")} \"{nombreLineasCorte}\" {Localizacion.Texto(idioma, "CorteLineas.EtiquetaLongitudMinima")} {LongitudMinimaLinea} ft: {lineasCorte.Count}");
                return;
            }

            List<Autodesk.Revit.DB.Plumbing.Pipe> tuberiasAfectadas = new List<Autodesk.Revit.DB.Plumbing.Pipe>();
            List<Element> elementosResultados = new List<Element>();
            List<Element> accesoriosCreados = new List<Element>();

            // All breaks and fittings share one transaction; an exception that escapes leaves it
            // uncommitted, and disposing it then rolls the whole set back.
            using (Transaction trans = new Transaction(doc, "BelvaLin - Corte Lineas"))
            {
                trans.Start();
                foreach (Autodesk.Revit.DB.Plumbing.Pipe tub in tuberias)
                {
                    Line linea = (tub.Location as LocationCurve)?.Curve as Line;
                    if (linea == null)
                    {
                        continue;
                    }

                    XYZ ps = linea.GetEndPoint(0);
                    XYZ pe = linea.GetEndPoint(1);
                    // Cut points are computed once against the pipe's original endpoints, before
                    // any splitting changes its geometry.
                    List<XYZ> puntosCorte = CalcularPuntosDeCorte(ps, pe, lineasCorte);
                    if (puntosCorte.Count == 0)
                    {
                        continue;
                    }

                    // Sorted by distance from the start point so cuts are applied in order along
                    // the pipe.
                    puntosCorte.Sort((a, c) => ps.DistanceTo(a).CompareTo(ps.DistanceTo(c)));

                    // Collects the pieces split off this pipe; after one break a later point may
                    // lie on the original or on any new piece, so each candidate is tried until a
                    // break succeeds.
                    List<Element> elementosActuales = new List<Element>();
                    foreach (XYZ punto in puntosCorte)
                    {
                        List<Element> elementosPosibles = new List<Element> { tub };
                        elementosPosibles.AddRange(elementosActuales);

                        ElementId idPiezaNueva = null;
                        Element elemCortado = null;
                        foreach (Element elem in elementosPosibles)
                        {
                            try
                            {
                                // A break at a point that does not lie on the candidate throws;
                                // the exception is swallowed and the next candidate is tried.
                                idPiezaNueva = Autodesk.Revit.DB.Plumbing.PlumbingUtils.BreakCurve(doc, elem.Id, punto);
                                elemCortado = elem;
                                break;
                            }
                            catch
                            {
                            }
                        }

                        // If no piece accepts the point, that cut is skipped without being
                        // counted.
                        if (idPiezaNueva == null || elemCortado == null)
                        {
                            continue;
                        }

                        Element piezaNueva = doc.GetElement(idPiezaNueva);
                        Connector c1 = null;
                        Connector c2 = null;
                        List<Connector> conectoresExtremoNueva = ObtenerConectoresDeExtremo(piezaNueva);

                        // Finds the end connector on the cut element that sits at the split,
                        // paired with the matching one on the new piece; if several match, the
                        // last pair wins.
                        foreach (Connector conector in ObtenerConectoresDeExtremo(elemCortado))
                        {
                            Connector parCercano = conectoresExtremoNueva.FirstOrDefault(x => conector.Origin.DistanceTo(x.Origin) < DistanciaConectorCercano);
                            if (parCercano != null)
                            {
                                c1 = conector;
                                c2 = parCercano;
                            }
                        }

                        if (c1 != null && c2 != null)
                        {
                            try
                            {
                                // A failed fitting is skipped silently, so the fitting count can
                                // be lower than the cut count.
                                accesoriosCreados.Add(doc.Create.NewUnionFitting(c1, c2));
                            }
                            catch
                            {
                            }
                        }

                        elementosActuales.Add(piezaNueva);
                        // The same cut element can be added once per cut; duplicates are removed
                        // before tagging.
                        tuberiasAfectadas.Add((Autodesk.Revit.DB.Plumbing.Pipe)elemCortado);
                        elementosResultados.Add(piezaNueva);
                    }
                }
                trans.Commit();
            }

            // Deduplicates by element id so each original or new piece gets a single tag.
            List<Element> elementosAEtiquetar = tuberiasAfectadas
                .Concat(elementosResultados)
                .GroupBy(e => e.Id)
                .Select(g => g.First())
                .ToList();

            if (elementosAEtiquetar.Count > 0)
            {
                using (Transaction trans = new Transaction(doc, "BelvaLin - Etiquetar cortes"))
                {
                    trans.Start();
                    foreach (Element elem in elementosAEtiquetar)
                    {
                        try
                        {
                            Curve curva = (elem.Location as LocationCurve)?.Curve;
                            if (curva == null)
                            {
                                continue;
                            }

                            // Midpoint by normalized parameter, shifted by the user offsets in
                            // feet; a pipe from (0,0,0) to (10,0,0) with offsets 0.5 and 0.5 gets
                            // its tag at (5.5,0.5,0).
                            XYZ punto = curva.Evaluate(0.5, true) + new XYZ(desfaseX, desfaseY, 0);
                            // A tag that cannot be created for one element is skipped without
                            // affecting the others.
                            IndependentTag.Create(
                                doc,
                                vistaActiva.Id,
                                new Reference(elem),
                                false,
                                TagMode.TM_ADDBY_CATEGORY,
                                orientacionHorizontal ? TagOrientation.Horizontal : TagOrientation.Vertical,
                                punto);
                        }
                        catch
                        {
                        }
                    }
                    trans.Commit();
                }
            }

            // The cut count equals the number of successful breaks, one new piece each.
            TaskDialog.Show(Localizacion.Texto(idioma, "CorteLineas.TituloDialogo"), $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaTuberiasCandidatas")} = \"{diametroObjetivoMm} mm\"): {tuberias.Count}\n"
                + $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaLineasConsideradas")}: {lineasCorte.Count}\n"
                + $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaCortesRealizados")}: {elementosResultados.Count}\n"
                + $"{Localizacion.Texto(idioma, "CorteLineas.EtiquetaAccesoriosCreados")}: {accesoriosCreados.Count}");
        }

        /// <summary>
        /// Treats each cut line as an infinite vertical plane through it and intersects that plane
        /// with the pipe segment ps–pe, keeping only points inside both the pipe and the line's own
        /// extent. Example: pipe (0,0,0)–(10,0,0) and line (4,-1,0)–(4,1,0) give normal (1,0,0),
        /// denom 10 and tPipe 0.4, which is point (4,0,0); tLc is 0.5, so the point is kept.
        /// </summary>
        private static List<XYZ> CalcularPuntosDeCorte(XYZ ps, XYZ pe, List<Line> lineasCorte)
        {
            List<XYZ> puntos = new List<XYZ>();
            XYZ vectorTuberia = pe - ps;

            foreach (Line lc in lineasCorte)
            {
                XYZ p0Lc = lc.GetEndPoint(0);
                XYZ dirLc = lc.GetEndPoint(1) - p0Lc;
                double longitudLc = dirLc.GetLength();
                if (longitudLc < 1e-9)
                {
                    continue;
                }

                dirLc = dirLc.Normalize();
                // Horizontal normal of the vertical plane; it vanishes for vertical lines, which
                // are skipped.
                XYZ normal = dirLc.CrossProduct(XYZ.BasisZ);
                if (normal.GetLength() < 1e-9)
                {
                    continue;
                }

                normal = normal.Normalize();
                double denom = normal.DotProduct(vectorTuberia);
                // A zero denominator means the pipe runs parallel to the line in plan, so there is
                // no single crossing.
                if (Math.Abs(denom) < 1e-9)
                {
                    continue;
                }

                double tPipe = normal.DotProduct(p0Lc - ps) / denom;
                if (tPipe <= ParametroMinimo || tPipe >= ParametroMaximo)
                {
                    continue;
                }

                XYZ puntoCorte = ps + vectorTuberia * tPipe;
                // Projects the crossing onto the cut line; values from 0 to 1 mean it falls within
                // the drawn segment.
                double tLc = (puntoCorte - p0Lc).DotProduct(dirLc) / longitudLc;
                if (tLc >= 0 && tLc <= 1)
                {
                    puntos.Add(puntoCorte);
                }
            }

            return puntos;
        }

        /// <summary>
        /// Only End connectors are returned; elements that are not MEP curves, or have no connector
        /// manager, yield an empty list.
        /// </summary>
        private static List<Connector> ObtenerConectoresDeExtremo(Element elemento)
        {
            List<Connector> conectoresExtremo = new List<Connector>();
            Autodesk.Revit.DB.MEPCurve mepCurve = elemento as Autodesk.Revit.DB.MEPCurve;
            if (mepCurve == null || mepCurve.ConnectorManager == null)
            {
                return conectoresExtremo;
            }

            foreach (Connector conector in mepCurve.ConnectorManager.Connectors)
            {
                if (conector.ConnectorType == ConnectorType.End)
                {
                    conectoresExtremo.Add(conector);
                }
            }

            return conectoresExtremo;
        }

        /// <summary>
        /// Accepts an already-numeric value or text parsed with invariant culture after turning
        /// comma decimals into dots; anything else, including null or failed parses, returns 0.
        /// </summary>
        private static double ParsearDoubleSeguro(object valor)
        {
            if (valor is double d)
            {
                return d;
            }

            if (valor is string s)
            {
                if (double.TryParse(s.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double parsed))
                {
                    return parsed;
                }
            }

            return 0;
        }

        /// <summary>
        /// The size parameter is looked up by name; elements without it never match.
        /// </summary>
        private static bool CoincideTamano(Element elemento, double diametroObjetivoMm)
        {
            Parameter parametroTamano = Localizacion.BuscarParametro(elemento, "Tamaño");
            if (parametroTamano == null)
            {
                return false;
            }

            if (parametroTamano.StorageType == StorageType.Double)
            {
                // Numeric sizes are compared in internal units; 80 mm becomes about 0.2625 ft and
                // the 0.5 mm tolerance is converted the same way.
                double diametroObjetivoInterno = UnitUtils.ConvertToInternalUnits(diametroObjetivoMm, UnitTypeId.Millimeters);
                double toleranciaInterna = UnitUtils.ConvertToInternalUnits(ToleranciaDiametroMm, UnitTypeId.Millimeters);
                return Math.Abs(parametroTamano.AsDouble() - diametroObjetivoInterno) < toleranciaInterna;
            }

            // Text sizes are matched on their first number, so "80 mm" gives 80 and matches a
            // target of 80.
            double? valorExtraido = ExtraerPrimerNumero(parametroTamano.AsValueString() ?? parametroTamano.AsString() ?? "");
            return valorExtraido.HasValue && Math.Abs(valorExtraido.Value - diametroObjetivoMm) < ToleranciaDiametroMm;
        }

        private static double? ExtraerPrimerNumero(string texto)
        {
            // Captures the first run of digits with an optional decimal part using dot or comma,
            // such as "80,5" in "Ø 80,5 mm"; minus signs are not captured.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(texto ?? "", @"\d+(?:[.,]\d+)?");
            if (!match.Success)
            {
                return null;
            }

            // Comma decimals are turned into dots so the invariant-culture parse reads 80,5 as
            // 80.5.
            string valor = match.Value.Replace(',', '.');
            if (double.TryParse(valor, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double numero))
            {
                return numero;
            }

            return null;
        }
    }
}
