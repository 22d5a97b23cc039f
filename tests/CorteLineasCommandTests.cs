/*
 * Tests of CorteLineasCommand: its error path through Execute, and the cut-point, size-match and
 * number-parsing rules of its private helpers, called by reflection since the settings form
 * cannot open under Mono.
 */
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Xunit;

namespace BelvaLin.Rutinas.Tests
{
    public class CorteLineasCommandTests
    {
        private static object Llamar(string metodo, params object[] argumentos)
        {
            MethodInfo info = typeof(CorteLineasCommand).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Static);
            return info.Invoke(null, argumentos);
        }

        private static List<XYZ> PuntosDeCorte(XYZ inicioLinea, XYZ finLinea)
        {
            List<Line> lineas = new List<Line> { Line.CreateBound(inicioLinea, finLinea) };
            return (List<XYZ>)Llamar("CalcularPuntosDeCorte", new XYZ(0, 0, 0), new XYZ(10, 0, 0), lineas);
        }

        private static bool Coincide(Parameter tamano, double diametroMm)
        {
            Pipe tuberia = new Pipe();
            if (tamano != null)
            {
                tuberia.Parametros.Add(tamano);
            }

            return (bool)Llamar("CoincideTamano", tuberia, diametroMm);
        }

        [Fact]
        public void Execute_SinDocumentoActivo_DevuelveFailedConElMensaje()
        {
            ExternalCommandData datos = new ExternalCommandData { Application = new UIApplication() };
            string mensaje = "";

            Result resultado = new CorteLineasCommand().Execute(datos, ref mensaje, new ElementSet());

            Assert.Equal(Result.Failed, resultado);
            Assert.StartsWith("Object reference not set to an instance of an object", mensaje);
        }

        [Fact]
        public void CalcularPuntosDeCorte_LineaQueCruza_DaElPuntoDeCruce()
        {
            List<XYZ> puntos = PuntosDeCorte(new XYZ(4, -1, 0), new XYZ(4, 1, 0));

            XYZ punto = Assert.Single(puntos);
            Assert.Equal(0, punto.DistanceTo(new XYZ(4, 0, 0)), 9);
        }

        [Theory]
        [InlineData(4, 1, 4, 3)]
        [InlineData(0, 1, 10, 1)]
        [InlineData(0.005, -1, 0.005, 1)]
        public void CalcularPuntosDeCorte_LineaCortaParalelaOJuntoAlExtremo_NoDaPuntos(double x0, double y0, double x1, double y1)
        {
            Assert.Empty(PuntosDeCorte(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0)));
        }

        [Fact]
        public void CoincideTamano_AplicaLaToleranciaYLeeElPrimerNumeroDelTexto()
        {
            Assert.True(Coincide(new Parameter("Tamaño", 80.4 / 304.8), 80));
            Assert.False(Coincide(new Parameter("Tamaño", 80.5 / 304.8), 80));
            Assert.True(Coincide(new Parameter("Tamaño", "Ø 80,5 mm"), 80.5));
            Assert.False(Coincide(null, 80));
        }

        [Fact]
        public void ParsearDoubleSeguro_LeeTextoInvarianteYDaCeroSiNoPuede()
        {
            Assert.Equal(0.5, (double)Llamar("ParsearDoubleSeguro", "0.5"));
            Assert.Equal(0.5, (double)Llamar("ParsearDoubleSeguro", "0,5"));
            Assert.Equal(0.0, (double)Llamar("ParsearDoubleSeguro", "abc"));
        }
    }
}
