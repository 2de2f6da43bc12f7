using System;

namespace RallaNex.BrateBex
{
    /// <summary>A delegate handler for receiving an event.</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void OnKReveiveEventHandler(object sender, Object e);

    /// <summary>
    /// A delegate handler for receiving UsKEvent.
    /// </summary>
    /// <param name="e">UsKEvent type</param>
    public delegate void UsKEvent_Listener_Handler(Object e);

    /// <summary>The content type of the HTTP message.</summary>
    public enum UsHTTPContentType
    {
        /// <summary>
        /// With no explicit values, numbers follow declaration order; inserting a member renumbers
        /// later ones and alters stored values.
        /// </summary>
        application_x_www_form_urlencoded,
        application_json,
        multipart_form_data,
        text_html_charset_UTF_8,
        application_json_UTF_8,
        form_data
    }//End of enum UsHTTPContentType

    /// <summary>The HTTP method.</summary>
    public enum UsHTTPMethod
    {
        /// <summary>
        /// Values start at 1, so default(UsHTTPMethod) is 0, which names no member.
        /// </summary>
        POST = 1, GET = 2, OPTION = 3, Redirect = 99
    }//End of enum UsHTTPMethod

    /// <summary>The client used for HTTP connection.</summary>
    public enum UsHTTP_Used_Method
      {
        /// <summary>
        /// WebClient is 0, so an unset field of this type means WebClient.
        /// </summary>
        WebClient,      // System.Net.WebClient
        HttpClient,     // System.Net.Http.HttpClient
        HttpWebRequest,  // System.Net.HttpWebRequest
        UserDefine
      }

    /// <summary>The IP version to use in http connection.</summary>
    public enum UsHttp_Used_IPV4OrV6
      {
        /// <summary>Use machine default IPv4 or IPv6.</summary>
        Auto,
        /// <summary>Force to use IPv4.</summary>
        ForceIPv4,
        /// <summary>Force to use IPv6</summary>
        ForceIPv6
      }
}
