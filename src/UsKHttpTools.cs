/*
 * Sends HTTP requests and downloads files over interchangeable transports: a WebClient subclass,
 * HttpWebRequest, HttpClient, and an HttpClient that connects to a resolved IP address. The send
 * methods start by swapping a null UsHTTPPara for a default one through UsParaCheck. That object
 * then supplies the content type, extra headers, timeout in seconds and the response encoding.
 * UsHTTPSend_In picks a transport from para.method. Before sending, UsHttpsCheck widens the
 * process-wide ServicePointManager protocol set for URLs containing "https". Caught exceptions are
 * logged with UsKFileLogTools and reported as a KAPIResult with result -1 rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// A WebClient whose HttpWebRequests all share one CookieContainer and take their timeout from
    /// the public field. UsHTTPSend creates one per POST call, so cookies live only for that call.
    /// </summary>
    public class UsKHttpTools : WebClient
    {
        /// <summary>
        /// Assigned by reference to each request in GetWebRequest. Cookies stored from one response
        /// are therefore sent on later requests made through the same instance, or through any
        /// instance built on the same container.
        /// </summary>
        private CookieContainer container;
        /// <summary>
        /// Milliseconds: the default 1000 * 10 is 10 seconds. GetWebRequest reads it when each
        /// request is created, so a change affects only requests started afterwards.
        /// </summary>
        public int timeout = 1000 * 10;

        public UsKHttpTools() 
        {
            container = new CookieContainer();
        }

        public UsKHttpTools(CookieContainer cookies)
        {
            container = cookies;
        }

        public   CookieContainer Cookies {
            get => container;
            set => container = value;
        }

        /// <summary>
        /// WebClient calls this for every request it makes. Only HttpWebRequest instances, meaning
        /// http and https addresses, get the cookie container and timeout; any other request type
        /// is returned unchanged.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {

                HttpWebRequest req = request as HttpWebRequest;
                req.CookieContainer = container;
                req.Timeout = timeout;
            }
            return request;
        }

        /// <summary>
        /// Prefix for every log message in this class. It is read from the resource class each time
        /// it is used.
        /// </summary>
        private static string getModuleResourceKey => RallaNex.BrateBex.Resources.KRS_Standard_Model.networkRequestModule;

        /// <summary>
        /// Takes para by ref so the caller's own variable is replaced. Afterwards callers
        /// dereference para.header, para.TimeOut and para.Encodings without further null checks,
        /// and the defaults come from UsHTTPPara's constructor.
        /// </summary>
        public static void UsParaCheck(ref UsHTTPPara para)
        {
            if (para == null)
            {
                para = new UsHTTPPara();
            }
        }


        /// <summary>
        /// Maps the enum to a Content-Type header value, e.g. application_json_UTF_8 gives
        /// "application/json;charset=UTF-8". A value not listed in the switch yields the empty
        /// string, and callers then use that as the content type.
        /// </summary>
        public static string UsGetContentType(UsHTTPContentType para)
        {
            string s = "";
            switch (para)
            {
                case UsHTTPContentType.application_x_www_form_urlencoded: s = "application/x-www-form-urlencoded";break;
                case UsHTTPContentType.application_json: s = "application/json"; break;
                case UsHTTPContentType.multipart_form_data: s = "multipart/form-data";break;
                case UsHTTPContentType.text_html_charset_UTF_8: s = "text/html;charset=UTF-8"; break;
                case UsHTTPContentType.application_json_UTF_8: s = "application/json;charset=UTF-8"; break;
                case UsHTTPContentType.form_data: s = "form-data"; break;
            }
            return s;
        }

        /// <summary>
        /// GET-style path for UsHTTPSend when the method is not POST: no request body is written.
        /// Callers run UsParaCheck first, so para is not null here. On success only msg is filled,
        /// and result keeps whatever value KAPIResult starts with.
        /// </summary>
        private static KAPIResult UsHTTPSend_Inner(string sURL, 
            UsHTTPMethod Method = UsHTTPMethod.GET, UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();
            
            try
            {
                //関数起動用にURLを作る
                UsHttpsCheck(sURL);
                var request = System.Net.WebRequest.Create(sURL) as HttpWebRequest;

                // TimeOut is in seconds and HttpWebRequest wants milliseconds, e.g. 30 becomes
                // 30000.
                request.Timeout = para.TimeOut * 1000;
                // The enum member's name becomes the HTTP verb, so UsHTTPMethod.GET sends "GET";
                // the member names must therefore be valid verbs.
                request.Method = Method.ToString();
                request.ContentType = UsGetContentType(para.ContentType);
             
                if (para.header != null)
                {
                    foreach (var item in para.header)
                    {
                        // HttpWebRequest's header collection rejects restricted names such as Host
                        // or Content-Length by throwing. That exception lands in the catch below
                        // and produces result -1.
                        request.Headers.Add(item.Key, item.Value);
                    }
                }

                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                using System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding(para.Encodings));
                // GetResponse, in the using declarations above, throws WebException for error
                // status codes, so only successful responses reach this read. The body is decoded
                // with the encoding named by para.Encodings, and an unknown name throws into the
                // catch.
                string responseString = reader.ReadToEnd();


                kcode.msg = responseString;
                reader.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                // Logs the module prefix, this method's name and the URL along with the exception.
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name},URL->" + sURL, ex); 

                kcode.result = -1;
                kcode.msg = ex.ToString();
                // This path stores the exception object in data; the other send methods store
                // ex.ToString() instead.
                kcode.data = ex;
            }

            return kcode;

        }

        /// <summary>
        /// Only POST goes through the WebClient subclass; every other method is handed to
        /// UsHTTPSend_Inner, and sBody is not sent.
        /// </summary>
        public static KAPIResult UsHTTPSend(string sURL, string sBody, UsHTTPMethod Method,
            UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);

           
            if(Method != UsHTTPMethod.POST)
            {
                kcode = UsHTTPSend_Inner(sURL, Method, para);
                return kcode;
            }

            // A fresh instance means a fresh CookieContainer, so no cookies carry over from
            // earlier calls.
            UsKHttpTools wc = new UsKHttpTools();

            try
            {
                // The request body is encoded as UTF-8 whatever para.Encodings says; that setting
                // only decodes the response here.
                byte[] bodystr = System.Text.Encoding.UTF8.GetBytes(sBody);

                wc.Headers.Add("Content-Type", UsGetContentType(para.ContentType));

                if (para.header != null)
                {
                    foreach (var item in para.header)
                    {
                        wc.Headers.Add(item.Key, item.Value);
                    }
                }

                // Must be set before UploadData, because the overridden GetWebRequest copies this
                // field into the request when UploadData creates it. Seconds become milliseconds.
                wc.timeout = para.TimeOut * 1000;

                UsHttpsCheck(sURL);

                // UploadData sends the bytes with the verb name and returns the raw response body;
                // an error status raises WebException.
                byte[] responseArray = wc.UploadData(new Uri(sURL), Method.ToString(), bodystr);
                string sResult = System.Text.Encoding.GetEncoding(para.Encodings).GetString(responseArray);

                kcode.result = 0;
                kcode.msg = sResult;
                kcode.data = sResult;

            }
            catch (WebException ex)
            {
                // Both catches log the URL and the full body text, then fill the result the same
                // way: message in msg, full exception text in data.
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                    $"URL->" + sURL+",Body"+sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
                
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                   $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }

            return kcode;

        }

        public static KAPIResult UsHTTPSend_Post(string sURL,string sBody)
        {
            return UsHTTPSend(sURL, sBody, UsHTTPMethod.POST);
        }

        /// <summary>
        /// The object is serialized to JSON by UsKJSONTools outside any try block, so a
        /// serialization exception reaches the caller. The Content-Type still comes from the
        /// default UsHTTPPara rather than being forced to JSON.
        /// </summary>
        public static KAPIResult UsHTTPSend_Post(string sURL, object obj)
        {
            string sBody = UsKJSONTools.SerializeObject(obj, true);
            return UsHTTPSend(sURL, sBody, UsHTTPMethod.POST);
        }

        public static KAPIResult UsHTTPSend_Get(string sURL)
        {
            // Not POST, so UsHTTPSend routes this through UsHTTPSend_Inner and the empty body is
            // never sent.
            return UsHTTPSend(sURL,"",UsHTTPMethod.GET);
        }

        /// <summary>
        /// 检查Https服务器
        /// </summary>
        /// <param name="sURL"></param>
        public static void UsHttpsCheck(string sURL)
        {
            bool flag = false;
            
            if (sURL.ToLower().IndexOf("https") >= 0)
            {
                flag = true;
            }

            // SecurityProtocol is a process-wide static, so this setting applies to later
            // ServicePointManager-based requests in the process too. It is never reset, and plain
            // http URLs leave the current value as it was.
            if (flag)
            {
                // TLS 1.3 has no named member in .NET Standard 2.0
                System.Net.ServicePointManager.SecurityProtocol =
                    (System.Net.SecurityProtocolType)12288 |
                    System.Net.SecurityProtocolType.Tls12 |
                    System.Net.SecurityProtocolType.Tls11 |
                    System.Net.SecurityProtocolType.Tls;
            }
        }

        /// <summary>
        /// 文件下载工具
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="localfilename"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPDownLoadFile(string sURL,string localfilename, UsHTTPPara para = null)
        {
            // Starts as success with the target path in data; the catch overwrites all three
            // fields. The para argument is not read anywhere in this method.
            KAPIResult kcode = new KAPIResult() { result = 0, msg = KRS_Tools.FileDownloadSuccessfully, data = localfilename };
            try
            {
                UsHttpsCheck(sURL);
                UsKDirTools.UsKDirCheck_FilePath(localfilename, true);

                // No timeout is set, so HttpWebRequest's default applies.
                System.Net.HttpWebRequest webreq = System.Net.WebRequest.CreateHttp(sURL);
                webreq.Method = "GET";
                using (var stream = webreq.GetResponse().GetResponseStream())
                {
                    // File.Create runs only after GetResponse has succeeded, so a failed request
                    // leaves an existing file untouched. Once the file is created, any previous
                    // content is truncated, and an error mid-copy leaves a partial file on disk.
                    using (var output = System.IO.File.Create(localfilename))
                    {
                        var bytes = new byte[4096];
                        var read = 0;
                        // Copies in 4096-byte chunks until Read returns 0 at end of stream; only
                        // the bytes actually read are written.
                        while ((read = stream.Read(bytes, 0, bytes.Length)) > 0)
                        {
                            output.Write(bytes, 0, read);
                        }
                    }
                }
                webreq.Abort();

            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name},URL->" + sURL, ex);
                kcode.result = -1;
                kcode.msg = ex.ToString();
                kcode.data = ex;
            }

            return kcode;

        }


        /// <summary>
        /// 高级Http服务器
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpClient(string sURL, string sBody, UsHTTPMethod Method,
           UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);
            try
            {
                UsHttpsCheck(sURL);

                
                // Built per call; HttpClient disposes it when the using block ends.
                HttpClientHandler handler = new HttpClientHandler();

                using(HttpClient httpClient =  new HttpClient(handler))
                {
                    HttpRequestMessage httpRequest = null;
                    // Only POST carries a body; every other UsHTTPMethod value is sent as GET, and
                    // sBody is ignored.
                    if (Method == UsHTTPMethod.POST)
                    {
                        string type = UsGetContentType(para.ContentType);
                        // Unlike the WebClient path, the body here is encoded with para.Encodings,
                        // and StringContent puts that charset on the content type.
                        StringContent body = new StringContent(sBody, System.Text.Encoding.GetEncoding(para.Encodings), type);
                        httpRequest = new HttpRequestMessage(HttpMethod.Post, sURL) { Content = body };
                    }
                    else
                    {
                        httpRequest = new HttpRequestMessage(HttpMethod.Get, sURL);
                    }

                    if (para.header != null)
                    {
                        foreach (var item in para.header)
                        {
                            // These are request headers only; adding a content header such as
                            // Content-Type here throws, and the catch reports result -1.
                            httpRequest.Headers.Add(item.Key, item.Value);
                        }
                    }

                    // TimeOut is used directly as seconds. It has to be set before the first send
                    // on this client.
                    httpClient.Timeout = TimeSpan.FromSeconds(para.TimeOut);
                    // Blocking on .Result wraps failures in AggregateException, and HttpClient
                    // reports network errors as HttpRequestException. Such failures end in the
                    // general catch rather than the WebException one.
                    var response = httpClient.SendAsync(httpRequest).Result;
                    // A non-success status throws here, so the error response body is never read
                    // into the result.
                    response.EnsureSuccessStatusCode();
                    var stream = response.Content.ReadAsStreamAsync().Result;
                    // The body is decoded with para.Encodings, regardless of any charset the
                    // response headers declare.
                    using (var sr = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding(para.Encodings)))
                    {
                        var result = sr.ReadToEndAsync().Result;
                        kcode.result = 0;
                        kcode.msg = result;
                        kcode.data = result;
                    }
                }
            }
            catch (WebException ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                    $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                   $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }

            return kcode;
        }

        /// <summary>
        /// Send Form data format body.
        ///  usage:POST server with   can receive with frombody  
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="form"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpClient(string sURL, Dictionary<string,string> form,  UsHTTPMethod Method,UsHTTPPara para = null)
        {
            // The form is URL-encoded into a string, but the content type still comes from para,
            // the default included. For a non-POST method the body is dropped.
            string body = UsHTTPSend_Form_To_Body(form);

            return UsHTTPSend_HttpClient(sURL,body, Method, para);
        }

        /// <summary>
        /// 使用System.Net.HttpWebRequest
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpWebRequest(string sURL, string sBody, UsHTTPMethod Method,
           UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);
            try
            {
                UsHttpsCheck(sURL);
                var request = System.Net.WebRequest.Create(sURL) as HttpWebRequest;
                // A per-call container lets cookies set during automatic redirects be sent on the
                // following hops of the same request.
                CookieContainer cookies =  new CookieContainer();
                request.CookieContainer = cookies;
                request.AllowAutoRedirect = true;
                request.Method = Method.ToString();
                request.ContentType = UsGetContentType(para.ContentType);

                if (para.header != null)
                {
                    foreach (var item in para.header)
                    {
                        request.Headers.Add(item.Key, item.Value);
                    }
                }

                // Body bytes are UTF-8. ContentLength has to be set before GetRequestStream opens
                // the stream that the body is written to.
                if (Method == UsHTTPMethod.POST)
                {
                    byte[] bBody = System.Text.Encoding.UTF8.GetBytes(sBody);
                    request.ContentLength = bBody.Length;
                    using (var reqstream = request.GetRequestStream())
                    {
                        reqstream.Write(bBody, 0, bBody.Length);
                    }
                }
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                System.IO.Stream resStream = response.GetResponseStream();
                using System.IO.StreamReader reader = new System.IO.StreamReader(resStream, System.Text.Encoding.GetEncoding(para.Encodings));
                string responseString = reader.ReadToEnd();

                kcode.result = 0;
                kcode.msg = responseString;
                kcode.data = responseString;
            }
            catch (WebException ex)
            {
                // Unlike the other send methods, these log entries leave out the URL and the body.
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}", ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}", ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }

            return kcode;
        }

        /// <summary>
        /// 使用指定方法
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_In(string sURL, string sBody, UsHTTPMethod Method,
           UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);

            // para.method picks the transport. UserDefine maps to the IP-pinned HttpClient, and
            // any value not listed falls back to the WebClient path.
            switch (para.method)
            {
                case UsHTTP_Used_Method.WebClient:
                    kcode = UsHTTPSend(sURL, sBody, Method, para);
                    break;
                case UsHTTP_Used_Method.HttpClient:
                    kcode = UsHTTPSend_HttpClient(sURL, sBody, Method, para);
                    break;
                case UsHTTP_Used_Method.HttpWebRequest:
                    kcode = UsHTTPSend_HttpWebRequest(sURL, sBody, Method, para);
                    break;
                case UsHTTP_Used_Method.UserDefine:
                    kcode = UsHTTPSend_HttpClient_IPV46(sURL, sBody, Method, para);
                    break;
                default:
                    kcode = UsHTTPSend(sURL, sBody, Method, para);
                    break;
            }



            return kcode;
        }

        /// <summary>
        /// Each pair is URL-encoded as key=value, e.g. {"a b": "1&amp;2"} gives "a+b=1%262". The
        /// pairs are then joined by ToKUString with "&amp;", and an empty dictionary yields an
        /// empty list.
        /// </summary>
        public static string UsHTTPSend_Form_To_Body(Dictionary<string, string> ps)
        {
            var kparas = new List<string>() ;
            foreach (var item in ps)
            {
                kparas.Add($"{WebUtility.UrlEncode(item.Key)}={WebUtility.UrlEncode(item.Value)}");
            }
            string body = UsKExten.ToKUString(kparas, "&");
            return body;
        }

        public static async System.Threading.Tasks.Task<KAPIResult> UsHTTPSend_Async(string sURL, string sBody, UsHTTPMethod Method,
          UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);

            try
            {
                UsHttpsCheck(sURL);
                // A new HttpClient with its default handler per call; unlike the IP-pinned
                // variant, no certificate callback is installed.
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    HttpRequestMessage httpRequest = null;
                    if (Method == UsHTTPMethod.POST)
                    {
                        string type = UsGetContentType(para.ContentType);
                        var body = new StringContent(sBody, System.Text.Encoding.GetEncoding(para.Encodings), type);
                        httpRequest = new HttpRequestMessage(HttpMethod.Post, sURL) { Content = body };
                    }
                    else
                    {
                        httpRequest = new HttpRequestMessage(HttpMethod.Get, sURL);
                    }

                    if (para.header != null)
                    {
                        foreach (var item in para.header)
                        {
                            httpRequest.Headers.Add(item.Key, item.Value);
                        }
                    }

                    client.Timeout = TimeSpan.FromSeconds(para.TimeOut);
                    HttpResponseMessage response = null;
                    if (Method == UsHTTPMethod.POST)
                    {
                        response = await client.SendAsync(httpRequest);
                    }
                    else
                    {
                        response = await client.SendAsync(httpRequest);
                    }

                    response.EnsureSuccessStatusCode();
                    // ReadAsStringAsync picks the charset from the response's Content-Type header,
                    // not from para.Encodings as the synchronous HttpClient path does.
                    string result = await response.Content.ReadAsStringAsync();

                    kcode.result = 0;
                    kcode.msg = result;
                    kcode.data = result;
                }
            }
            catch (WebException ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                    $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                   $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }

            return kcode;
        }

        /// <summary>
        /// 自定义IPV4/IPV6访问
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpClient_IPV46(string sURL, string sBody, UsHTTPMethod Method,
          UsHTTPPara para = null)
        {
            KAPIResult kcode = new KAPIResult();

            UsParaCheck(ref para);
            // Chooses which address family to prefer when connecting to an address resolved from
            // the URL's host.
            UsHttp_Used_IPV4OrV6 type = para.ipv4orv6;
            try
            {
                UsHttpsCheck(sURL);
                Uri uri = new Uri(sURL);
                string host = uri.Host;
                // A literal IP host resolves to itself. An unknown name throws, and the general
                // catch reports it.
                IPAddress[] ipAddresses = Dns.GetHostAddresses(host);


                IPAddress selectedIp = null;

                switch (type)
                {
                    // Auto leaves selectedIp null, so the fallback below takes the first resolved
                    // address.
                    case UsHttp_Used_IPV4OrV6.Auto:
                        break;
                    case UsHttp_Used_IPV4OrV6.ForceIPv4:
                        selectedIp = ipAddresses.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                        break;
                    case UsHttp_Used_IPV4OrV6.ForceIPv6:
                        selectedIp = ipAddresses.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6);
                        break;
                    default:
                        break;
                }

                // If the forced family has no address, the first address of any family is used.
                // For example, ForceIPv6 against a host with only IPv4 records connects over IPv4.
                if (selectedIp == null)
                {
                    selectedIp = ipAddresses.FirstOrDefault();
                    if (selectedIp == null)
                    {
                        // An empty resolution result returns here with result -1 and is not
                        // logged.
                        kcode.result = -1;
                        kcode.msg = KRS_Tools.CannotResolveHostname + "," + host;
                        return kcode;
                    }
                }

                // Only the host part is replaced by the chosen IP; scheme, port, path and query
                // are kept.
                UriBuilder builder = new UriBuilder(uri);
                builder.Host = selectedIp.ToString();
                string newUri = builder.ToString();
                // SslPolicyErrors is a flag set, so the equality test falls back to the hostname
                // check only when a name mismatch is the sole error. A mismatch combined with a
                // chain error is rejected by the final comparison.
                HttpClientHandler handler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        if (errors == System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch)
                        {
                            // 使用IP直连时会遇到的情况，如果没有配置IP SAN（Subject Alternative Name）
                            // 则证书验证会失败。这里改为按原始Hostname校验证书。实际生产环境更推荐最佳做法是使用已经正确配置的 服务器证书
                            // 不过确实也有服务器没有配置SAN即直接使用Hostname，所以证书只有Hostname没有IP信息
                            return UsCertMatchesHost(cert, host);
                        }
                        // 验证其他错误
                        return errors == System.Net.Security.SslPolicyErrors.None;
                    }
                };
                using (HttpClient client = new HttpClient(handler))
                {
                    HttpRequestMessage httpRequest = null;
                    if (Method == UsHTTPMethod.POST)
                    {
                        string type1 = UsGetContentType(para.ContentType);
                        StringContent body = new StringContent(sBody, System.Text.Encoding.GetEncoding(para.Encodings), type1);
                        httpRequest = new HttpRequestMessage(HttpMethod.Post, newUri) { Content = body };
                    }
                    else
                    {
                        httpRequest = new HttpRequestMessage(HttpMethod.Get, newUri);
                    }

                    // 关键！将原始 Hostname 放入 Host Header 作为要访问的Web服务Hostname。
                    httpRequest.Headers.Host = host;

                    if (para.header != null)
                    {
                        foreach (KeyValuePair<string, string> item in para.header)
                        {
                            // 注意：用户自定的 Host 头如果与 httpRequest.Headers.Host 冲突，
                            // 后设置的会覆盖先设置的。所以我们先设Host并在循环中排除用户自定的Host。
                            if (!item.Key.Equals("Host", StringComparison.OrdinalIgnoreCase))
                            {
                                httpRequest.Headers.Add(item.Key, item.Value);
                            }
                        }
                    }

                    client.Timeout = TimeSpan.FromSeconds(para.TimeOut);
                    // As in UsHTTPSend_HttpClient, blocking failures and error statuses land in
                    // the general catch.
                    var response = client.SendAsync(httpRequest).Result;
                    response.EnsureSuccessStatusCode();
                    var stream = response.Content.ReadAsStreamAsync().Result;
                    
                    using (var sr = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding(para.Encodings)))
                    {
                        var result = sr.ReadToEndAsync().Result;
                        kcode.result = 0;
                        kcode.msg = result;
                        kcode.data = result;


                        // The visit log records the family mode and the address actually used; it
                        // runs only after the body has been read successfully.
                        UsKFileLogTools.AddLog(string.Format(KRS_Tools.AccessWithAddress, type.ToString(), 
                            selectedIp), LogType.Visit);
                    }
                }
            }
            catch (WebException ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                    $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog($"{getModuleResourceKey}{System.Reflection.MethodBase.GetCurrentMethod().Name}," +
                   $"URL->" + sURL + ",Body" + sBody, ex);

                kcode.result = -1;
                kcode.msg = ex.Message.ToString();
                kcode.data = ex.ToString();
            }

            return kcode;
        }

        /// <summary>
        /// Checks whether the certificate names the original hostname. The URL's host was replaced
        /// by an IP address, so the default name check cannot do this.
        /// </summary>
        private static bool UsCertMatchesHost(X509Certificate2 cert, string host)
        {
            if (cert == null || string.IsNullOrEmpty(host))
            {
                return false;
            }

            var names = new List<string>();
            foreach (X509Extension ext in cert.Extensions)
            {
                // Collects the DNS entries of the extension with this OID from its formatted text.
                // Each line or comma-separated piece is one entry, and entries of other kinds are
                // skipped.
                if (ext.Oid != null && ext.Oid.Value == "2.5.29.17")
                {
                    foreach (var raw in ext.Format(true).Split(new[] { '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var part = raw.Trim();
                        // Both '=' and ':' are accepted as separators, so "DNS Name=a.example" and
                        // "DNS:a.example" both yield "a.example".
                        int idx = part.IndexOfAny(new[] { '=', ':' });
                        if (idx > 0 && part.StartsWith("DNS", StringComparison.OrdinalIgnoreCase))
                        {
                            names.Add(part.Substring(idx + 1).Trim());
                        }
                    }
                }
            }

            if (names.Count == 0)
            {
                // With no DNS entries, the certificate's DNS name from its subject is the only
                // candidate.
                names.Add(cert.GetNameInfo(X509NameType.DnsName, false));
            }

            foreach (var name in names)
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                if (string.Equals(name, host, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // A wildcard covers exactly one label. For "*.example.com", suffix ".example.com"
                // matches "api.example.com" (label "api"). It does not match "a.b.example.com"
                // (label contains a dot) or "example.com" (not longer than the suffix).
                if (name.StartsWith("*.", StringComparison.Ordinal))
                {
                    string suffix = name.Substring(1);
                    if (host.Length > suffix.Length && host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    {
                        string label = host.Substring(0, host.Length - suffix.Length);
                        if (label.IndexOf('.') < 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

    }
}
