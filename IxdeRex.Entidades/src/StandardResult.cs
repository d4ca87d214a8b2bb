/*
 * Exception carrying a status code, a title, a detail and a trace id.
 */
using System;

namespace IxdeRex.Entidades
{
    public class StandardResult : Exception
    {
        public Int32 status { get; set; }
        public String title { get; set; }
        public String detail { get; set; }
        public String traceId { get; set; }
    }
}
