/*
 * Plain data classes with no behavior. ConfigurationV3 holds string settings that start as empty
 * strings. StampResult and CancelResult share the same status fields, a Successful block and a
 * list of Errors. They differ only in Result, which is an object with Uuid, Xml and Tfd in
 * StampResult and a plain string in CancelResult.
 */
using System.Collections.Generic;

namespace IxdeRex.TimbradoV3
{
    public class ConfigurationV3
    {
        /// <summary>
        /// Each setting defaults to an empty string, so an unset value reads as "" rather than
        /// null.
        /// </summary>
        public string XProduct { get; set; } = "";
        public string XProductType { get; set; } = "";
        public string XProductVersion { get; set; } = "";
        public string XApplicationId { get; set; } = "";
        public string XLicenceCode { get; set; } = "";
        public string XServiceId { get; set; } = "";
        public string LicenceId { get; set; } = "";
        public string SubscriptionKey { get; set; } = "";
        public ConfigurationV3()
        {
        }
    }

    public class StampResult
    {
        public bool Success { get; set; }
        public string Status { get; set; }
        public string Code { get; set; }
        public Result Result { get; set; }
        public Successful Successful { get; set; }
        /// <summary>
        /// Left null until assigned; readers must null-check before iterating.
        /// </summary>
        public List<Errors> Errors { get; set; }
        public string Traceid { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
    }

    public class Result
    {
        public string Uuid { get; set; }
        public string Xml { get; set; }
        public string Tfd { get; set; }
    }

    public class Successful
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Detail { get; set; }
        public string Field { get; set; }
    }

    public class Errors
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Detail { get; set; }
        public string Field { get; set; }
    }
    public class CancelResult
    {
        public bool Success { get; set; }
        public string Status { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// A string here, unlike StampResult.Result, so the two result types cannot share one
        /// Result member.
        /// </summary>
        public string Result { get; set; }
        public Successful Successful { get; set; }
        public List<Errors> Errors { get; set; }
        public string Traceid { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
    }
}
