/*
 * Declares a two-value language choice: Spanish or English.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace BelvaLin.Rutinas
{
    public enum Idioma
    {
        /// <summary>
        /// Value zero, so a default Idioma is Espanol.
        /// </summary>
        Espanol,
        Ingles
    }
}
