/*
 * Checks user credentials and license data against the database and provides two text transforms:
 * a one-way SHA-1-then-SHA-256 digest and a reversible AES encryption keyed by a password. The
 * database methods follow the Sql helper pattern of catching exceptions and returning an empty
 * DataTable or null. The license lookups pass 0 as the license argument. The reversible pair
 * Cifrar(texto, contrasena) and Descifrar derive the same salt from the password and delegate to
 * the private Cifrado class. As a result, text encrypted by one is read back by the other given
 * the same password.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxdeRex
{
    public static class Seguridad
    {
        /// <summary>
        /// Errors are logged with a null user id. A failure returns an empty table, so a failed
        /// call and an unmatched login both give zero rows.
        /// </summary>
        public static DataTable ValidaCredencialesUsuario(int idLicencia, string usuario, string contrasena)
        {
            DataTable retorna;
            try
            {
                retorna = Sql.ObtenerDTDesdeSP(idLicencia, "ValidaCredencialesUsuario",
                    new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                    new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Seguridad.cs");
                retorna = new DataTable();
            }
            return retorna;
        }

        public static DataTable ValidaCredencialesUsuarioApiDramelin(int idLicencia, string usuario, string contrasena)
        {
            DataTable retorna;
            try
            {
                // The password is matched against ClaveApiDramelin, not Contrasena, and only for
                // users with UsaApiDramelin = 1 and status id 1 or 3. Any role name starting with
                // '@' is reported as '@Permisos x Usuario'. EsVendedor and EsAlmacenista are 1
                // when the user has at least one row in Vendedores or Almacenistas.
                retorna = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT 
		                U.IdUsuario, 
		                U.Contrasena, 
		                U.Usuario, 
		                U.Nombre, 
		                CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                R.IdRol, 
		                R.Descripcion, 
		                R.Visible, 
		                S.StatusUsuario, 
		                S.IdStatusUsuario,
		                U.Email, 
		                u.EsGerente, 
		                u.EsPropietario, 
		                CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista,
		                u.UrlImagenPerfil,
		                u.IdUsuarioAlta,
		                u.FechaHoraAlta,
		                u.IdUsuarioCambio,
		                u.FechaHoraCambio,
		                u.IdEmpresaEnUso
	                FROM Usuarios U
		                LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
                    WHERE Usuario = @Usuario
                        AND UsaApiDramelin = 1
		                AND ClaveApiDramelin = @Contrasena
		                AND u.IdStatusUsuario IN (1, 3) ",
                    new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                    new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Seguridad.cs");
                retorna = new DataTable();
            }
            return retorna;
        }

        public static int? ObtenerIdLicenciaPorNickName(string nickName)
        {
            int? retorna = null;
            try
            {
                // Runs with license 0. The empty catch swallows every exception without logging,
                // so a failure also comes back as null.
                retorna = (int?)Sql.ObtenerEscalar(0, "ObtenerIdLicenciaPorNickName", CommandType.StoredProcedure,
                    new Sql.Parametro("@NickName", SqlDbType.NVarChar, nickName));
            }
            catch { }
            return retorna;
        }

        public static DataTable ObtenerDatosLicenciaPorIdLicencia(int idLicencia)
        {
            DataTable retorna;
            try
            {
                // The query runs under license 0, but a failure is logged under the requested
                // idLicencia.
                retorna = Sql.ObtenerDTDesdeSP(0, "ObtenerDatosLicenciaPorIdLicencia",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia)
                    );
            }
            catch (Exception ex)
            {
                retorna = new DataTable();
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Seguridad.cs");
            }
            return retorna;
        }

        public static string Cifrar(string texto)
        {
            // Hashes the UTF-8 bytes with SHA-1, then hashes that 20-byte digest with SHA-256. The
            // 32-byte result becomes a 44-character Base64 string. No salt is used, so equal
            // inputs always give equal outputs.
            byte[] bytesTexto = new UTF8Encoding().GetBytes(texto);
            byte[] hashSha1 = new SHA1CryptoServiceProvider().ComputeHash(bytesTexto);
            byte[] hashSha256 = new SHA256CryptoServiceProvider().ComputeHash(hashSha1);
            byte[] bytesRetorno = hashSha256;
            return Convert.ToBase64String(bytesRetorno);
        }

        public static string CifrarAux(string texto)
        {
            // Builds four pipe-separated Base64 fields showing each stage of Cifrar: the UTF-8
            // text, its SHA-1 digest (28 chars), the SHA-256 of that digest (44 chars), and the
            // same SHA-256 computed again. For example, for "abc" the first field is "YWJj", and
            // the third and fourth fields are identical and equal Cifrar("abc").
            string retorna = "";
            byte[] bytesTexto = new UTF8Encoding().GetBytes(texto);
            retorna = Convert.ToBase64String(bytesTexto) + "|";
            byte[] hashSha1 = new SHA1CryptoServiceProvider().ComputeHash(bytesTexto);
            retorna = retorna + Convert.ToBase64String(hashSha1) + "|";
            byte[] hashSha256 = new SHA256CryptoServiceProvider().ComputeHash(hashSha1);
            retorna = retorna + Convert.ToBase64String(hashSha256) + "|";
            byte[] hashSha256_2 = new SHA256CryptoServiceProvider().ComputeHash(hashSha1);
            byte[] bytesRetorno = hashSha256_2;
            retorna = retorna + Convert.ToBase64String(bytesRetorno);
            return retorna;
        }

        public static string Cifrar(string texto, string contrasena)
        {
            // The salt is the Base64 text of the password's SHA-1 digest, so it is fixed per
            // password. Key and IV are therefore fixed too, and the same text and password always
            // produce the same ciphertext.
            string hashSalt = Convert.ToBase64String(new SHA1CryptoServiceProvider()
                .ComputeHash(new UTF8Encoding().GetBytes(contrasena)));
            return Seguridad.Cifrado.Encrypt<AesManaged>(texto, contrasena, hashSalt);
        }
        
        public static string Descifrar(string texto, string contrasena)
        {
            // Must derive the salt exactly as Cifrar(texto, contrasena) does. Any change on either
            // side makes earlier ciphertexts undecryptable, and Decrypt then returns an empty
            // string.
            string hashSalt = Convert.ToBase64String(new SHA1CryptoServiceProvider()
                .ComputeHash(new UTF8Encoding().GetBytes(contrasena)));
            return Seguridad.Cifrado.Decrypt<AesManaged>(texto, contrasena, hashSalt);
        }

        /// <summary>
        /// Generic over the symmetric algorithm. Both key and IV come from PBKDF2
        /// (Rfc2898DeriveBytes) over password and salt, so nothing besides the ciphertext needs
        /// storing.
        /// </summary>
        private class Cifrado
        {
            public static string Encrypt<T>(string value, string password, string salt)
                where T : SymmetricAlgorithm, new()
            {
                // The salt string is encoded as UTF-16 bytes. A 28-character Base64 salt gives 56
                // bytes, above the 8-byte minimum the constructor enforces.
                DeriveBytes rfc2898DeriveBytes = (DeriveBytes)new Rfc2898DeriveBytes(password,
                    Encoding.Unicode.GetBytes(salt));
                SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)Activator.CreateInstance<T>();
                // Sizes are in bits, so >> 3 divides by 8. With AesManaged's default 256-bit key
                // and 128-bit block, the first 32 derived bytes become the key and the next 16 the
                // IV. Decrypt must request them in the same order and sizes.
                byte[] bytes1 = rfc2898DeriveBytes.GetBytes(symmetricAlgorithm.KeySize >> 3);
                byte[] bytes2 = rfc2898DeriveBytes.GetBytes(symmetricAlgorithm.BlockSize >> 3);
                ICryptoTransform encryptor = symmetricAlgorithm.CreateEncryptor(bytes1, bytes2);
                // Steps before this try are unguarded, so an exception there, such as from a null
                // password, propagates instead of becoming an empty string.
                try
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, encryptor,
                            CryptoStreamMode.Write))
                        {
                            // Disposing the writer and then the CryptoStream flushes the text and
                            // writes the final padded block; reading the buffer before both are
                            // closed would miss that block.
                            using (StreamWriter streamWriter = new StreamWriter((Stream)cryptoStream,
                                Encoding.Unicode))
                                streamWriter.Write(value);
                        }

                        // ToArray still returns the buffer after the CryptoStream has closed the
                        // MemoryStream.
                        return Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
                catch
                {
                    // Any exception inside the try is reduced to an empty string.
                    return string.Empty;
                }
            }

            public static string Decrypt<T>(string text, string password, string salt)
                where T : SymmetricAlgorithm, new()
            {
                DeriveBytes rfc2898DeriveBytes = (DeriveBytes)new Rfc2898DeriveBytes(password,
                    Encoding.Unicode.GetBytes(salt));
                SymmetricAlgorithm symmetricAlgorithm = (SymmetricAlgorithm)Activator.CreateInstance<T>();
                byte[] bytes1 = rfc2898DeriveBytes.GetBytes(symmetricAlgorithm.KeySize >> 3);
                byte[] bytes2 = rfc2898DeriveBytes.GetBytes(symmetricAlgorithm.BlockSize >> 3);
                ICryptoTransform decryptor = symmetricAlgorithm.CreateDecryptor(bytes1, bytes2);
                try
                {
                    // Invalid Base64 or a decryption error throws inside the try and comes back as
                    // an empty string, indistinguishable from an encrypted empty text.
                    using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(text)))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, decryptor,
                            CryptoStreamMode.Read))
                        {
                            // Reads UTF-16, mirroring the encoding Encrypt writes with.
                            using (StreamReader streamReader = new StreamReader((Stream)cryptoStream,
                                Encoding.Unicode))
                                return streamReader.ReadToEnd();
                        }
                    }
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
