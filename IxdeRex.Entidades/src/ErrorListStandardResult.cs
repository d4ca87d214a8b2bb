/*
 * Exception carrying a status code, a title, a detail, a trace id and an array of error messages.
 */
using System;

namespace IxdeRex.Entidades
{
    public class ErrorListStandardResult : Exception
    {
        public Int32 status { get; set; }
        public String title { get; set; }
        public String detail { get; set; }
        public String traceId { get; set; }
        public String[] errors { get; set; }
    }
}
