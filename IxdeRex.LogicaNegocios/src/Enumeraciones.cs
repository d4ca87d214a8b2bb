namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Minimum connector build that a function needs (ValidarConexionTransfer's VersionMinima).
    /// </summary>
    public enum EFuncionalidadesConector
    {
        GENERACION_DOCUMENTOS_COMERCIAL = 1,
        CAPAS_CARACTERISTICAS = 2,
        UNIDADES_MEDIDA = 3,
        SURTIDO = 4
    }

    /// <summary>
    /// Status of a user (IdStatusUsuario), Eliminado as Usuarios.BajaUsuario sets it; sign-in accepts 1 and 3 only.
    /// </summary>
    public enum EEstatusUsuario
    {
        Eliminado = 4
    }

    /// <summary>
    /// Role ids of the system.
    /// </summary>
    public enum EKumbiaIDRoles
    {
        Administrador = 1
    }
}
