/*
 * Declares the two length units, cm and inch, that lengths are shown in.
 */
namespace PRIVATO.Connoisseur.Data
{
    #region Enum

    public enum LengthUnits { cm, inch }

    #endregion
}
