using System;

namespace IxdeRex.Entidades
{
    //Entidad de clientes y proveedores que
    //refieere al Giro de la persona.
    [Serializable]
    public class ECategoriaEmpresa
    {
        /// <summary>
        /// IdGiroEmpresa and GiroEmpresa are separate and nothing here keeps them in sync.
        /// </summary>
        public int IdCategoriaEmpresa { get; set; }
        public string CategoriaEmpresa { get; set; }
        public int IdGiroEmpresa { get; set; }
        public EGiroEmpresa GiroEmpresa { get; set; }

        public ECategoriaEmpresa()
        {
            GiroEmpresa = new EGiroEmpresa(); 
            CategoriaEmpresa = "";
        }
    }     
    
}
