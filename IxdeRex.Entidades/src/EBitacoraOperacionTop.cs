/*
 * Maps one row of an operation ranking: a name, permission strings and a count, plus a background
 * class looked up in Utilerias.Fondos by index. SIntervalo and OperacionTopParametros are closed
 * sets of presets. Each preset pairs an interval code with a decrement of 1, and the private
 * constructors stop callers from building other combinations.
 */
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBitacoraOperacionTop
    {
        public string Nombre { get; set; }
        public string NombrePermisoBase { get; set; }
        public string Permiso { get; set; }
        public string ClaseIcono { get; set; }
        public string ClaseFondo { get; set; }
        public int Contador { get; set; }

        public EBitacoraOperacionTop(DataRow dr)
        {
            Nombre = Utilerias.ValidaColumna(dr, "Nombre") ? dr["Nombre"].ToString() : "";
            NombrePermisoBase = Utilerias.ValidaColumna(dr, "NombrePermisoBase") ? dr["NombrePermisoBase"].ToString() : "";
            Permiso = Utilerias.ValidaColumna(dr, "Permiso") ? dr["Permiso"].ToString() : "";
            Contador = Utilerias.ValidaColumna(dr, "Contador") ? dr["Contador"] as int? ?? 0 : 0;
            // IndexFondo must arrive boxed as long; an int-typed column, DBNull or a missing
            // column all give index 0.
            var ifondo = Utilerias.ValidaColumna(dr, "IndexFondo") ? dr["IndexFondo"] as long? ?? 0 : 0;
            // The long is narrowed to int and used as an index. A value outside the bounds of
            // Fondos throws. ClaseIcono is not set by this constructor.
            ClaseFondo = Utilerias.Fondos[(int)ifondo];
        }
    }

    /// <summary>
    /// Wraps a short interval code returned by ToString. A default(SIntervalo) holds a null code,
    /// because only the four static properties set one.
    /// </summary>
    internal struct SIntervalo
    {
        private readonly string Intervalo;
        SIntervalo(string Intervalo) { this.Intervalo = Intervalo; }
        public static SIntervalo Anio { get { return new SIntervalo("yy"); } }
        public static SIntervalo Mes { get { return new SIntervalo("mm"); } }
        public static SIntervalo Semana { get { return new SIntervalo("ww"); } }
        public static SIntervalo Dia { get { return new SIntervalo("dd"); } }
        public override string ToString()
        {
            return Intervalo;
        }
    }

    /// <summary>
    /// Each static property returns a new instance that stores the interval as its string code and
    /// a decrement of 1.
    /// </summary>
    public class OperacionTopParametros
    {
        public readonly string Intervalo;
        public readonly int Decremento;
        OperacionTopParametros(SIntervalo Intervalo, int Decremento)
        {
            this.Intervalo = Intervalo.ToString();
            this.Decremento = Decremento;
        }
        public static OperacionTopParametros UnAnio { get { return new OperacionTopParametros(SIntervalo.Anio, 1); } }
        public static OperacionTopParametros UnMes { get { return new OperacionTopParametros(SIntervalo.Mes, 1); } }
        public static OperacionTopParametros UnSemana { get { return new OperacionTopParametros(SIntervalo.Semana, 1); } }
        public static OperacionTopParametros UnDia { get { return new OperacionTopParametros(SIntervalo.Dia, 1); } }
    }
}
