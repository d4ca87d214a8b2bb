/*
 * Stores a dictionary and a string under fresh keys with a one-minute expiry and reads them back.
 * It also checks that an absent key gives null and that the key's remaining time to live is at
 * most a minute.
 */
using System;
using System.Collections.Generic;
using IxdeRex.LogicaNegocios.REDIS;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    /// <summary>
    /// Needs the local redis-server on 127.0.0.1:6379 (.ci/run starts it).
    /// </summary>
    public class RedisTests
    {
        static RedisTests() { RedisCache.CadenaConexion = "127.0.0.1:6379"; }

        [Fact]
        public void Key_GuardaYLeeTextoYObjetosConCaducidad()
        {
            // A new GUID per run keeps these keys apart from those of other runs on the same
            // server.
            string llave = "prueba_" + Guid.NewGuid().ToString("N");
            Assert.True(RedisCache.Key.Asignar(llave, new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, TimeSpan.FromMinutes(1)));
            Assert.True(RedisCache.Key.Asignar(llave + "_txt", "hola", TimeSpan.FromMinutes(1)));

            Dictionary<string, int> leido = RedisCache.Key.Obtener<Dictionary<string, int>>(llave);

            Assert.Equal(2, leido["b"]);
            Assert.Equal("hola", RedisCache.Key.Obtener(llave + "_txt"));
            Assert.Null(RedisCache.Key.Obtener<Dictionary<string, int>>(llave + "_no"));
            Assert.True(RedisCache.Connection.GetDatabase().KeyTimeToLive(llave) <= TimeSpan.FromMinutes(1));
        }
    }
}
