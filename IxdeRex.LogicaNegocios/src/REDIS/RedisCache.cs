/*
 * Gives the process one shared Redis connection and a small key-value helper that stores raw
 * strings or JSON-serialized objects in the connection's default database. The connection opens
 * lazily on the first read of Connection, so CadenaConexion must be set before that read; changing
 * it afterwards doesn't reconnect.
 */
using System;
using System.Text.Json;
using StackExchange.Redis;

namespace IxdeRex.LogicaNegocios.REDIS
{
    public static class RedisCache
    {
        public static string CadenaConexion { get; set; }

        public static ConnectionMultiplexer Connection { get => _lazyConnection.Value; }

        /// <summary>
        /// Lazy&lt;T&gt; runs this factory once, on the first Value read, and uses whatever
        /// CadenaConexion holds at that moment.
        /// </summary>
        private static readonly Lazy<ConnectionMultiplexer> _lazyConnection = new Lazy<ConnectionMultiplexer>(() =>
        {
            return ConnectionMultiplexer.Connect(CadenaConexion);
        });

        internal class Keys : IKeyCache
        {
            /// <summary>
            /// Returns default for T when the stored text is empty or whitespace; for reference
            /// types that is null even though T has a new() constraint.
            /// </summary>
            public T Obtener<T>(string Key) where T : new()
            {
                string Cache = Obtener(Key);

                if (!string.IsNullOrWhiteSpace(Cache))
                    return JsonSerializer.Deserialize<T>(Cache);
                else
                    return default;
            }

            public string Obtener(string Key)
            {
                RedisValue? Value = Connection?.GetDatabase(-1)?.StringGet(Key);
                return Value.ToString();
            }

            public bool Asignar(string Key, object Value, TimeSpan? Expiry = null)
            {
                Connection?.GetDatabase(-1)?.StringSet(Key, JsonSerializer.Serialize(Value), Expiry);
                return true;
            }

            public bool Asignar(string Key, string Value, TimeSpan? Expiry = null)
            {
                Connection?.GetDatabase(-1)?.StringSet(Key, Value, Expiry);
                return true;
            }
        }

        public static IKeyCache Key
        {
            // Each read hands out a new Keys instance; they hold no state of their own and all go
            // through the static Connection.
            get => new Keys();
        }
    }
}
