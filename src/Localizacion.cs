/*
 * Chooses the language from Revit's own, gives the Spanish or English text of each message key,
 * and finds element parameters by their Spanish name or, failing that, their English one.
 */
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BelvaLin.Rutinas
{
    public static class Localizacion
    {
        /// <summary>
        /// Each entry holds the texts in Idioma order: Spanish first, then English.
        /// </summary>
        private static readonly Dictionary<string, string[]> Textos = new Dictionary<string, string[]>
        {
            { "CorteLineas.TituloFormulario", new string[] { "Corte de tuberías con líneas", "Cut pipes at lines" } },
            { "CorteLineas.EtiquetaDiametro", new string[] { "Diámetro (mm)", "Diameter (mm)" } },
            { "CorteLineas.EtiquetaLineasCorte", new string[] { "Estilo de las líneas de corte", "Cut line style" } },
            { "CorteLineas.EtiquetaDesfaseX", new string[] { "Desfase X de la etiqueta (ft)", "Tag X offset (ft)" } },
            { "CorteLineas.EtiquetaDesfaseY", new string[] { "Desfase Y de la etiqueta (ft)", "Tag Y offset (ft)" } },
            { "CorteLineas.EtiquetaOrientacion", new string[] { "Etiquetas horizontales", "Horizontal tags" } },
            { "CorteLineas.TituloDialogo", new string[] { "Corte de tuberías", "Pipe cutting" } },
            { "CorteLineas.MensajeSinResultados", new string[] { "No se encontraron tuberías o líneas de corte.", "No pipes or cut lines were found." } },
            { "CorteLineas.EtiquetaTuberiasTamano", new string[] { "Tuberías con Tamaño", "Pipes with Size" } },
            { "CorteLineas.EtiquetaLineasEstilo", new string[] { "Líneas de estilo", "Lines of style" } },
            { "CorteLineas.EtiquetaLongitudMinima", new string[] { "de longitud mínima", "with a minimum length of" } },
            { "CorteLineas.EtiquetaTuberiasCandidatas", new string[] { "Tuberías candidatas (Tamaño", "Candidate pipes (Size" } },
            { "CorteLineas.EtiquetaLineasConsideradas", new string[] { "Líneas de corte consideradas", "Cut lines considered" } },
            { "CorteLineas.EtiquetaCortesRealizados", new string[] { "Cortes realizados", "Cuts made" } },
            { "CorteLineas.EtiquetaAccesoriosCreados", new string[] { "Uniones creadas", "Unions created" } },
            { "MotorWpf.Aceptar", new string[] { "Aceptar", "OK" } },
            { "MotorWpf.Cancelar", new string[] { "Cancelar", "Cancel" } },
        };

        /// <summary>
        /// English counterparts of the Spanish parameter names, as an English Revit shows them.
        /// </summary>
        private static readonly Dictionary<string, string> NombresIngles = new Dictionary<string, string>
        {
            { "Tamaño", "Size" },
        };

        public static Idioma ObtenerIdioma(UIDocument uidoc)
        {
            return uidoc.Application.Application.Language == LanguageType.Spanish ? Idioma.Espanol : Idioma.Ingles;
        }

        /// <summary>
        /// A key without texts comes back as it is, so a missing text shows which key lacks it.
        /// </summary>
        public static string Texto(Idioma idioma, string clave)
        {
            return Textos.TryGetValue(clave, out string[] textos) ? textos[(int)idioma] : clave;
        }

        /// <summary>
        /// Returns null when the element has the parameter under neither name.
        /// </summary>
        public static Parameter BuscarParametro(Element elemento, string nombre)
        {
            Parameter parametro = elemento.LookupParameter(nombre);
            if (parametro == null && NombresIngles.TryGetValue(nombre, out string nombreIngles))
            {
                parametro = elemento.LookupParameter(nombreIngles);
            }

            return parametro;
        }
    }
}
