using System.Collections.Generic;

namespace RallaNex.BrateBex.Models
{
    /// <summary>
    /// Settings of one HTTP request.
    /// </summary>
    public class UsHTTPPara
    {
        /// <summary>Time-out in seconds.</summary>
        public int TimeOut { get; set; } = 30;
        public UsHTTPContentType ContentType { get; set; } = UsHTTPContentType.application_json;
        /// <summary>Name handed to Encoding.GetEncoding.</summary>
        public string Encodings { get; set; } = "UTF-8";
        public Dictionary<string, string> header { get; set; }
        public UsHTTP_Used_Method method { get; set; } = UsHTTP_Used_Method.WebClient;
        public UsHttp_Used_IPV4OrV6 ipv4orv6 { get; set; } = UsHttp_Used_IPV4OrV6.Auto;
    }
}
