using System;

namespace MelriVik.UtileriasDevExpress.Interfaces
{
    /// <summary>
    /// Esta Interface implementa a la clase ICloneable
    /// todas las clases o implementaciones que implementen esta intenrface deberán de tener el tipo buildin ICloneable
    /// </summary>
    public interface IDramelinReportDataSource<T> : ICloneable
    {
        /// <summary>
        /// función que obtiene los datos de lo que se va a IMPRIMIR, es necesario que esta función reciba como parámetro
        /// la configuración de seguridad a la base de datos de la LICENCIA el USUARIO el EMPRESA la SESION
        /// y el ID del registro Documento que se va a IMPRIMIR
        /// </summary>
        T ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento);
    }
}
