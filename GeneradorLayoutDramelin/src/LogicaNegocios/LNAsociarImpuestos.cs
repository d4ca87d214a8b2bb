/*
 * Saves and loads the list of tax associations as JSON in data.json, inside the directory given by
 * Utilerias.ObtenerDirectorioDatos. Agregar serializes the whole list into that file and reports
 * success, or the exception message, through an EResultado. Obtener reads the file back. It
 * returns an empty list when the file is absent or reading fails, and it sends the error to
 * LNBitacoras.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using GeneradorLayoutDramelin.Entidades;
using EAsociacionImpuesto = IxdeRex.Entidades.EAsociacionImpuesto;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNAsociarImpuestos
    {

        public static EResultado Agregar(List<EAsociacionImpuesto> lstAsociacionImpuestos)
        {
            EResultado resultado = new EResultado();
            try
            {

                string resultSerializado = JsonConvert.SerializeObject(lstAsociacionImpuestos);
                string filePathTaxes = Utilerias.ObtenerDirectorioDatos();
                var contenidoArchivo = Encoding.UTF8;
                // WriteAllText replaces any existing content, so each call stores the complete
                // list rather than adding to what was saved before.
                File.WriteAllText(filePathTaxes + "\\data.json", resultSerializado, contenidoArchivo);
                resultado.Exito = true;
            }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Mensaje = ex.Message;
            }
            return resultado;
        }

        /// <summary>
        /// Obtiene información guardada en archivo json
        /// </summary>
        public static List<EAsociacionImpuesto> Obtener()
        {
            List<EAsociacionImpuesto> data = new List<EAsociacionImpuesto>();
            try
            {
                string filePathTaxes = Utilerias.ObtenerDirectorioDatos();
                // A missing file is not treated as an error: the empty list created above is
                // returned.
                if (File.Exists(filePathTaxes + "\\data.json"))
                {
                    StreamReader reader = File.OpenText(filePathTaxes + "\\data.json");
                    string fileContent = reader.ReadToEnd();
                    data = JsonConvert.DeserializeObject<List<EAsociacionImpuesto>>(fileContent);
                    reader.Close();
                    reader.Dispose();
                }


            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }
            return data;
        }
    }


}
