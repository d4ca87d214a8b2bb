/*
 * Reads the detail rows of the package given by idPaquete into clDetallePaquete objects holding
 * product ids and codes, quantities with their unit keys, and decimal amount fields from
 * PrecioUnitario through ImpuestosRetenidos. ObtenerDetallesPaquete gets the rows from
 * DetallePaquete.ObtenerDetallePaquete and creates one object per row. The id, code, quantity and
 * unit columns are always read, while each amount column is read only when Utilerias.ValidaColumna
 * accepts it and is 0 otherwise. The instance the method is called on is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clDetallePaquete
    {
        /// <summary>
        /// ObtenerDetallesPaquete does not set these two response fields, so its items keep
        /// IdRespuesta 0 and a null MensajeRespuesta.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdDetallePaquete { get; set; }
        public int IdPaquete { get; set; }
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string CodigoProducto { get; set; }
        /// <summary>
        /// Quantities and amounts are decimal, so values read through Convert.ToDecimal keep their
        /// exact scale with no floating-point rounding.
        /// </summary>
        public decimal Cantidad { get; set; }
        public decimal CantidadBase { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal Impuestos { get; set; }
        public decimal ImpuestosEspeciales { get; set; }
        public decimal PorcDescuentoCliente { get; set; }
        public decimal ImporteDesc { get; set; }
        public decimal ImporteDescCliente { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImpuestosRetenidos { get; set; }

        public clDetallePaquete()
        {
        }

        /// <summary>
        /// Status-only constructor: stores the code and message and sets every id and amount to 0
        /// and every string to empty.
        /// </summary>
        public clDetallePaquete(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdDetallePaquete = 0;
            this.IdPaquete = 0;
            this.IdProducto = 0;
            this.NumeroProducto = "";
            this.CodigoProducto = "";
            this.Cantidad = 0;
            this.CantidadBase = 0;
            this.ClaveUnidad = "";
            this.ClaveUnidadBase = "";
            this.PrecioUnitario = 0;
            this.PorcDescuento = 0;
            this.Impuestos = 0;
            this.ImpuestosEspeciales = 0;
            this.PorcDescuentoCliente = 0;
            this.ImporteDesc = 0;
            this.ImporteDescCliente = 0;
            this.PrecioCosto = 0;
            this.SubTotal = 0;
            this.ImporteTotal = 0;
            this.ImpuestosRetenidos = 0;
        }

        /// <summary>
        /// Función que devuelve la lista de DetallePaquete
        /// </summary>
        /// <param name="idLicencia">IdLicencia del usuario</param>
        /// <param name="idUsuario">IdUsuario que esta realizando la búsqueda</param>
        /// <param name="idPaquete">IdPaquete que desea obtener los datos</param>
        /// <returns>Lista de DetallePaquete</returns>
        public List<clDetallePaquete> ObtenerDetallesPaquete(int idLicencia, int idUsuario, int idPaquete)
        {
            List<clDetallePaquete> listaDetallePaquetes = new List<clDetallePaquete>();
            // Fetched outside the try; an exception here reaches the caller, while errors in the
            // loop below are caught.
            DataTable detallePaquete = DetallePaquete.ObtenerDetallePaquete(idLicencia, idUsuario, idPaquete);

            try
            {
                foreach (DataRow drwDetallePaquete in detallePaquete.Rows)
                {
                    // The first nine columns are converted straight from their objects, so a
                    // DBNull in any numeric one throws InvalidCastException, while the string
                    // columns turn DBNull into "". Each remaining decimal uses !ValidaColumna(row,
                    // name) ? 0 : Convert.ToDecimal(row[name]): when ValidaColumna returns false
                    // the column is never indexed or converted and the field is 0. For example, a
                    // false result for "SubTotal" gives SubTotal 0 while ImporteTotal may still be
                    // read normally.
                    listaDetallePaquetes.Add(
                        new clDetallePaquete()
                        {
                            IdDetallePaquete = Convert.ToInt32(drwDetallePaquete["IdDetallePaquete"]),
                            IdPaquete = Convert.ToInt32(drwDetallePaquete["IdPaquete"]),
                            IdProducto = Convert.ToInt32(drwDetallePaquete["IdProducto"]),
                            NumeroProducto = drwDetallePaquete["NumeroProducto"].ToString(),
                            CodigoProducto = drwDetallePaquete["CodigoProducto"].ToString(),
                            Cantidad =  Convert.ToDecimal(drwDetallePaquete["Cantidad"]),
                            CantidadBase = Convert.ToDecimal(drwDetallePaquete["CantidadBase"]),
                            ClaveUnidad = drwDetallePaquete["ClaveUnidad"].ToString(),
                            ClaveUnidadBase = drwDetallePaquete["ClaveUnidadBase"].ToString(),
                            PrecioUnitario = !Utilerias.ValidaColumna(drwDetallePaquete, "PrecioUnitario") ? 0 : Convert.ToDecimal(drwDetallePaquete["PrecioUnitario"]),
                            PorcDescuento = !Utilerias.ValidaColumna(drwDetallePaquete, "PorcDescuento") ? 0 : Convert.ToDecimal(drwDetallePaquete["PorcDescuento"]),
                            Impuestos = !Utilerias.ValidaColumna(drwDetallePaquete, "Impuestos") ? 0 : Convert.ToDecimal(drwDetallePaquete["Impuestos"]),
                            ImpuestosEspeciales = !Utilerias.ValidaColumna(drwDetallePaquete, "ImpuestosEspeciales") ? 0 : Convert.ToDecimal(drwDetallePaquete["ImpuestosEspeciales"]),
                            PorcDescuentoCliente = !Utilerias.ValidaColumna(drwDetallePaquete, "PorcDescuentoCliente") ? 0 : Convert.ToDecimal(drwDetallePaquete["PorcDescuentoCliente"]),
                            ImporteDesc = !Utilerias.ValidaColumna(drwDetallePaquete, "ImporteDesc") ? 0 : Convert.ToDecimal(drwDetallePaquete["ImporteDesc"]),
                            ImporteDescCliente = !Utilerias.ValidaColumna(drwDetallePaquete, "ImporteDescCliente") ? 0 : Convert.ToDecimal(drwDetallePaquete["ImporteDescCliente"]),
                            PrecioCosto = !Utilerias.ValidaColumna(drwDetallePaquete, "PrecioCosto") ? 0 : Convert.ToDecimal(drwDetallePaquete["PrecioCosto"]),
                            SubTotal = !Utilerias.ValidaColumna(drwDetallePaquete, "SubTotal") ? 0 : Convert.ToDecimal(drwDetallePaquete["SubTotal"]),
                            ImporteTotal = !Utilerias.ValidaColumna(drwDetallePaquete, "ImporteTotal") ? 0 : Convert.ToDecimal(drwDetallePaquete["ImporteTotal"]),
                            ImpuestosRetenidos = !Utilerias.ValidaColumna(drwDetallePaquete, "ImpuestosRetenidos") ? 0 : Convert.ToDecimal(drwDetallePaquete["ImpuestosRetenidos"])
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // A failing row ends the loop; rows already built are returned, and the exception
                // is passed to Sql.RegistrarError with this file name.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetallePaquete.cs");
            }

            return listaDetallePaquetes;
        }


    }
}
