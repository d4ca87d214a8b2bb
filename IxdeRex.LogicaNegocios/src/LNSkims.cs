using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Cash skims per shift; failures are logged and an empty DataTable or ESkim is returned.
    /// </summary>
    public static class LNSkims
    {
        /// <summary>
        /// Agrega un Skim y regresa los campos del spAltaSkin con la adición del SkimImportePesos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="IdTurno"></param>
        /// <param name="IdTipoSkim"></param>
        /// <param name="IdConceptoSkim"></param>
        /// <param name="Fecha"></param>
        /// <param name="Importe"></param>
        /// <returns></returns>        
        public static DataTable AgregarSkimRetDt(EToken Token, ESesion Sesion, int IdTurno, int IdTipoSkim, int IdConceptoSkim, int IdCaja, DateTime Fecha, decimal Importe, string ClaveMoneda, decimal ValorTipoCambio)
        {
            DataTable wRes = new DataTable();
            try
            {
                // Token is dereferenced inside the try, so a null token is caught and passed to
                // the logger as null.
                wRes = Skims.AgregarSkimRetDt(Token.IdLicencia, Token.IdUsuario, IdTurno, IdTipoSkim, IdConceptoSkim, IdCaja, Fecha, Importe, ClaveMoneda, ValorTipoCambio);
                // The audit entry is written only when the insert returned rows; Importe is
                // formatted with "0,000.00", so 5 shows as 0,005.00.
                if (wRes?.Rows?.Count > 0) LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNSkims.AgregarSkimRetDt", "El usuario realizo el skim:\n\nTurno:" + IdTurno.ToString() + "; TipoSkim:" + IdTipoSkim.ToString() + "; ConceptoSkim:" + IdConceptoSkim.ToString() + "; Caja:" + IdCaja.ToString() + "; Fecha:" + Fecha.ToLongDateString() + "; Importe:" + Importe.ToString("0,000.00"));
            }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSkims.AgregarSkimRetDt"); }
            return wRes;
        }

        /// <summary>
        /// Obtiene la lista de los SKIMS que pertenecen a un turno especifico
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="IdTurno"></param>
        /// <returns></returns>
        public static DataTable ObtenerSkimsPorIdTurno(EToken Token, ESesion Sesion, int IdTurno)
        {
            DataTable wRes = new DataTable();
            try
            {
                wRes = Skims.ObtenerSkimsPorIdTurno(Token.IdLicencia, Token.IdUsuario, IdTurno);
            }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSkims.ObtenerSkimsPorIdTurno"); }
            return wRes;
        }

        /// <summary>
        /// Obtiene el SKIM que se va a imprimir
        /// </summary>
        /// <param name="token">token actual</param>
        /// <param name="sesion">sesión</param>
        /// <param name="idSkim">Id de Skim para imprimir</param>
        /// <returns></returns>
        public static ESkim ObtenerImprimir(EToken token, ESesion sesion, int idSkim)
        {
            ESkim wRes = new ESkim();
            try
            {
                DataTable tblDatos = Skims.ObtenerSkim(token.IdLicencia, token.IdUsuario, idSkim);
                // Only the first row is mapped; no match returns a default ESkim.
                if (tblDatos.Rows.Count > 0) wRes = new ESkim(tblDatos.Rows[0]);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(token, sesion, ex, "LNSkims.ObtenerImprimir"); }
            return wRes;
        }
    }
}
