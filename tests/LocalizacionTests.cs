/*
 * Tests of Localizacion: the language follows Revit's, each key gives the text of that language,
 * and parameters are found by their Spanish or English name.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace BelvaLin.Rutinas.Tests
{
    public class LocalizacionTests
    {
        [Theory]
        [InlineData(LanguageType.Spanish, Idioma.Espanol)]
        [InlineData(LanguageType.English_USA, Idioma.Ingles)]
        public void ObtenerIdioma_SigueElIdiomaDeRevit(LanguageType idiomaRevit, Idioma esperado)
        {
            UIApplication uiApp = new UIApplication { Application = new Application { Language = idiomaRevit } };
            UIDocument uidoc = new UIDocument(new Document()) { Application = uiApp };

            Assert.Equal(esperado, Localizacion.ObtenerIdioma(uidoc));
        }

        [Fact]
        public void Texto_DaElTextoDelIdiomaOLaClaveSiNoLaTiene()
        {
            Assert.Equal("Cortes realizados", Localizacion.Texto(Idioma.Espanol, "CorteLineas.EtiquetaCortesRealizados"));
            Assert.Equal("Cuts made", Localizacion.Texto(Idioma.Ingles, "CorteLineas.EtiquetaCortesRealizados"));
            Assert.Equal("CorteLineas.Desconocida", Localizacion.Texto(Idioma.Ingles, "CorteLineas.Desconocida"));
        }

        [Fact]
        public void BuscarParametro_EncuentraElNombreEspanolOElIngles()
        {
            Element espanol = new Element();
            espanol.Parametros.Add(new Parameter("Tamaño", "80 mm"));
            Element ingles = new Element();
            ingles.Parametros.Add(new Parameter("Size", "100 mm"));

            Assert.Equal("80 mm", Localizacion.BuscarParametro(espanol, "Tamaño").AsString());
            Assert.Equal("100 mm", Localizacion.BuscarParametro(ingles, "Tamaño").AsString());
            Assert.Null(Localizacion.BuscarParametro(new Element(), "Tamaño"));
        }
    }
}
