/*
 * Declares a two-value language choice: Spanish or English.
 */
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
