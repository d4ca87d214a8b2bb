using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;


using System;


namespace IxdeRex.LogicaNegocios.Terminales
{
   /// <summary>
   /// Conector que dependiendo del tipo de la terminal bancaria conecta la llamada a la terminal correcta para usarla
   /// <para>se debe usar este objeto para obtener la terminal específica y no directamente a una instancia</para>
   /// </summary>
    public class ConectorTerminalBancaria : ITerminalBancaria
    {

        private ITerminalBancaria Instancia { get; set; }
        public IPagosTermial Pago { get { return Instancia.Pago; } }

        /// <summary>
        /// Private so that construction always goes through the configuration-based constructor.
        /// </summary>
        private ConectorTerminalBancaria() { }
        public ConectorTerminalBancaria (EToken Token, ESesion Sesion, EConfiguracionTerminal ConfiguracionTerminal)
        {
            // A null configuration leaves Instancia null, and then Pago and ProbarConexion throw
            // NullReferenceException.
            if(ConfiguracionTerminal == null)
            {
                //lo envié en nulo
                this.Instancia = null;
                return;
            }
            // The comparison ignores case, so "clip" and "CLIP" both match. An unknown type also
            // leaves Instancia null.
            switch (ConfiguracionTerminal.Tipo.Tipo.ToUpperInvariant())
            {
                case "CLIP":
                    this.Instancia = new TerminalCLIP(Token, Sesion,ConfiguracionTerminal);
                    break;
                default:
                  
                    break;
            }
       
        
        }
        /// <summary>
        /// Prueba la conexión con la terminal, revisando que los datos son correctos
        /// </summary>
        /// <returns> El resultado de la prueba con la configuración recibida en el constructor </returns>
        public EResultado ProbarConexion()
        {
            // Any error here comes from Instancia. A null Instancia throws here instead of
            // returning an EResultado.
            return Instancia.ProbarConexion();
        }

   }
}
