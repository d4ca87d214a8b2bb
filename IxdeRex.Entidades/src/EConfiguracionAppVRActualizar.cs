/*
 * Carries a setup id with an optional register id and a printer name that starts as an empty
 * string.
 */
namespace IxdeRex.Entidades
{
    public class EConfiguracionAppVRActualizar
    {        
        public int IdConfigAppVR { get; set; }
        public int? IdCaja { get; set; }
        public string Impresora { get; set; }

        public EConfiguracionAppVRActualizar()
        {
            Impresora = "";
        }
    }
}
