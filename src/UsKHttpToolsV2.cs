/*
 * Sends HTTP GET and POST requests through one shared HttpClient, returning each outcome as a
 * KAPIResult instead of throwing, and converts objects to and from JSON text with Newtonsoft.Json.
 * Most HTTP entry points funnel into the blocking UsHTTPSend_HttpClient; UsHTTPSend_Async repeats
 * the same steps with await. Both build a request from UsHTTPPara, apply its headers and timeout,
 * and read the response body as text. On the JSON side, the flag-based overloads fill a
 * UsKJSONSetting. UsK_SerializeObject turns that setting into serializer settings plus a
 * UsKJSONContractResolver, which renames properties. The shared client and the process-wide
 * ServicePointManager settings are created once, in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using Newtonsoft.Json.Linq;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// Every request method here uses the single UsHTTPClient, so any handler behaviour set in the
    /// static constructor applies to every call in the process.
    /// </summary>
    public static class UsKHttpToolsV2
    {

        #region HttpClient 实现

        #region HttpClient 实现-静态实例
        /// <summary>
        /// Runs once, before the first member of the class is used.
        /// </summary>
        static UsKHttpToolsV2()
        {
            var handler = new System.Net.Http.HttpClientHandler();
            // With redirects turned off, a 3xx reply comes back as the response itself. With
            // cookies turned off, Cookie headers are sent only when a caller puts them in
            // para.header.
            handler.AllowAutoRedirect = false;
            handler.UseCookies = false;
            // ServicePointManager settings are process-wide, so they also affect any other HTTP
            // code in the same application.
            System.Net.ServicePointManager.DefaultConnectionLimit = 1000;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | (SecurityProtocolType)0x3000;
            // The handler becomes owned by this client and lives as long as the process; it is
            // never disposed.
            UsHTTPClient = new System.Net.Http.HttpClient(handler);
        }

        /// <summary>
        /// HttpClient的一个静态实例(缺省证书，不能跳转)
        /// 静态实例，使用时无需再 using
        /// </summary>
        private static readonly HttpClient UsHTTPClient;

        /// <summary>
        /// Delegates directly to UsHTTPSend_HttpClient, with the same arguments and result.
        /// </summary>
        public static KAPIResult UsHTTPSend_In(string sURL, string sBody, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            return UsHTTPSend_HttpClient(sURL, sBody, Method, para);
        }

        /// <summary>
        /// HttpClient方式请求
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpClient(string sURL, string sBody, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            // The result is only filled in at the end of the try block or in a catch, so the
            // caller always gets result 0 or -1 and never an exception.
            KAPIResult result = new KAPIResult();
            //参数检测
            UsKHttpTools.UsParaCheck(ref para);
            try
            {
                //https需要增加证书检测
                UsKHttpTools.UsHttpsCheck(sURL);
                HttpRequestMessage request = null;
                // Any Method other than POST sends a GET, and in that case sBody is not sent at
                // all.
                if (Method == UsHTTPMethod.POST)
                {
                    // The same para.Encodings encoding is used for the request body here and again
                    // for decoding the response below.
                    string contentType = UsKHttpTools.UsGetContentType(para.ContentType);
                    StringContent httpContent = new StringContent(sBody, Encoding.GetEncoding(para.Encodings), contentType);//"application/json"
                    request = new HttpRequestMessage(HttpMethod.Post, sURL) { Content = httpContent };
                }
                else
                {
                    request = new HttpRequestMessage(HttpMethod.Get, sURL);
                }
                //增加header参数
                if (para.header != null)
                {
                    // Removing an existing header before adding it leaves exactly one value per
                    // key. If the same key appears twice in para.header, the later entry wins.
                    // Headers that belong on the content, such as Content-Type, are rejected by
                    // request.Headers.Add, and that failure ends in the catch with result -1.
                    foreach (var h in para.header)
                    {
                        //添加header时如果同样的key已经存在sudo会转变成append的方式//比如usertoken被加入2个值或者多个值，服务端取值的时候对应的key就会带上逗号
                        if (request.Headers.Contains(h.Key))
                            request.Headers.Remove(h.Key);
                        // Only request headers set here and the content type from para.ContentType
                        // are sent; the shared client carries no default headers.
                        request.Headers.Add(h.Key, h.Value);
                    }
                }
                //超时
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(para.TimeOut)))
                {
                    using System.Net.Http.HttpResponseMessage objHttpWebResponse = UsHTTPClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cts.Token).Result;
                    // An error status or a redirect (redirects are not followed) is a failure.
                    objHttpWebResponse.EnsureSuccessStatusCode();
                    //获取返回值
                    using (Stream Instream = objHttpWebResponse.Content.ReadAsStreamAsync().Result)
                    using (var sr = new StreamReader(Instream, Encoding.GetEncoding(para.Encodings)))
                    {
                        // The cancellation token is passed only to SendAsync, so para.TimeOut (in
                        // seconds) limits the wait for response headers, while the body read here
                        // does not take it. For example, a TimeOut of 10 cancels the send if
                        // headers have not arrived within 10 seconds.
                        string res = sr.ReadToEndAsync().Result;
                        // On success, msg and data both hold the raw response text, and result 0
                        // marks success.
                        result.result = 0;
                        result.msg = res;
                        result.data = res;
                    }
                }
            }
            catch (System.Net.WebException wexc)
            {
                // Because the calls above block on .Result, most failures arrive wrapped in an
                // AggregateException and land in the general catch rather than here.
                UsKFileLogTools.AddLog("KHttpToolsV2.UsHTTPSend_HttpClient.WebException=" + sURL + "::::" + sBody, wexc);
                result.result = -1;
                result.msg = wexc.Message;
                result.data = wexc.ToString();
            }
            catch (Exception exc)
            {
                // The log entry includes the URL and the full request body.
                UsKFileLogTools.AddLog("KHttpToolsV2.UsHTTPSend_HttpClient.Exception=" + sURL + "::::" + sBody, exc);
                result.result = -1;
                // For failures raised through .Result, this is the AggregateException message; the
                // inner exception's details appear only in data.
                result.msg = exc.Message;
                result.data = exc.ToString();
            }
            // Single exit point for both success and failure.
            return result;
        }

        /// <summary>
        /// Http请求(HttpClient默认方式请求)
        /// </summary>
        /// <param name="sURL">url路径</param>
        /// <param name="sBody">发送的数据</param>
        /// <param name="Method">http方式</param>
        /// <param name="para">请求参数</param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend(string sURL, string sBody, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            // Default entry point; identical to calling UsHTTPSend_HttpClient.
            return UsKHttpToolsV2.UsHTTPSend_HttpClient(sURL, sBody, Method, para);
        }

        /// <summary>
        /// 原HttpWebRequest方式，现统一使用HttpClient请求
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpWebRequest(string sURL, string sBody, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            // Despite its name, this uses the same HttpClient path as every other overload.
            return UsKHttpToolsV2.UsHTTPSend_HttpClient(sURL, sBody, Method, para);
        }

        /// <summary>
        /// http post请求
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_Post(string sURL, string sBody)
        {
            // Passes no para, so POST content type, encoding and timeout depend only on what
            // UsKHttpTools.UsParaCheck supplies.
            return UsKHttpToolsV2.UsHTTPSend_HttpClient(sURL, sBody, UsHTTPMethod.POST);
        }

        /// <summary>
        /// http get请求
        /// </summary>
        /// <param name="sURL"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_Get(string sURL)
        {
            // Sends a GET with an empty body and no para.
            return UsKHttpToolsV2.UsHTTPSend_HttpClient(sURL, "", UsHTTPMethod.GET);
        }

        /// <summary>
        /// 发送post请求,body带form表单数据
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="form"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static KAPIResult UsHTTPSend_HttpClient(string sURL, Dictionary<string, string> form, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            //把form转成body
            string body = UsKHttpTools.UsHTTPSend_Form_To_Body(form);
            // The form is flattened into a body string first, so with a non-POST Method the
            // converted form is dropped just like any other body.
            return UsHTTPSend_HttpClient(sURL, body, Method, para);
        }

        /// <summary>
        /// 发送Http请求（async异步方法）
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="sBody"></param>
        /// <param name="Method"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static async Task<KAPIResult> UsHTTPSend_Async(string sURL, string sBody, UsHTTPMethod Method, UsHTTPPara para = null)
        {
            // Follows the same steps as the blocking version, but awaits each call.
            KAPIResult result = new KAPIResult();
            //参数检测
            UsKHttpTools.UsParaCheck(ref para);
            // A single catch handles everything here; awaited calls throw the original exception
            // rather than an AggregateException, so msg carries the underlying message.
            try
            {
                //https需要增加证书检测
                UsKHttpTools.UsHttpsCheck(sURL);
                HttpRequestMessage request = null;
                if (Method == UsHTTPMethod.POST)
                {
                    string contentType = UsKHttpTools.UsGetContentType(para.ContentType);
                    StringContent httpContent = new StringContent(sBody, Encoding.GetEncoding(para.Encodings), contentType);//"application/json"
                    request = new HttpRequestMessage(HttpMethod.Post, sURL) { Content = httpContent };
                }
                else
                {
                    request = new HttpRequestMessage(HttpMethod.Get, sURL);
                }
                //增加header参数
                if (para.header != null)
                {
                    foreach (var h in para.header)
                    {
                        //添加header时如果同样的key已经存在sudo会转变成append的方式//比如usertoken被加入2个值或者多个值，服务端取值的时候对应的key就会带上逗号
                        if (request.Headers.Contains(h.Key))
                            request.Headers.Remove(h.Key);
                        request.Headers.Add(h.Key, h.Value);
                    }
                }
                //超时
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(para.TimeOut)))
                {
                    // As in the blocking version, only SendAsync observes the timeout token.
                    using (System.Net.Http.HttpResponseMessage objHttpWebResponse = await UsHTTPClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                    {
                        objHttpWebResponse.EnsureSuccessStatusCode();
                        //获取返回值
                        using (Stream Instream = await objHttpWebResponse.Content.ReadAsStreamAsync())
                        using (var sr = new StreamReader(Instream, Encoding.GetEncoding(para.Encodings)))
                        {
                            string res = await sr.ReadToEndAsync();
                            result.result = 0;
                            result.msg = res;
                            result.data = res;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Uses a different log tag from the blocking version, which distinguishes the two
                // paths in the log.
                UsKFileLogTools.AddLog("KHttpToolsV2.UsHTTPSend_HttpClient2.Error=[sURL=" + sURL + ";sBody=" + sBody, exc);
                result.result = -1;
                result.msg = exc.Message;
                result.data = exc.ToString();
            }
            return result;
        }



        #endregion

        #endregion

    }







    public class UsKJSONTools
    {

        /// <summary>
        /// isNotSpace is not a parameter here, so it keeps the UsKJSONSetting constructor default
        /// of true and this overload always writes single-line JSON.
        /// </summary>
        public static string UsK_SerializeObject(object obj, bool isMoveLeft = false, bool isToLowerCase = true, bool isNullValueIgnore = false, string DateFormat = "yyyy-MM-dd HH:mm:ss")
        {
            UsKJSONSetting setting = new UsKJSONSetting()
            {
                isMoveLeft = isMoveLeft,
                isToLowerCase = isToLowerCase,
                isNullValueIgnore = isNullValueIgnore,
                DateFormat = DateFormat
            };
            return UsK_SerializeObject(obj, setting);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="uskjSetting"></param>
        /// <returns></returns>
        public static string UsK_SerializeObject(object obj, UsKJSONSetting uskjSetting)
        {
            // Returns null, not an empty string, when serialization fails.
            string result = "";
            try
            {
                Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                // DateFormatString applies to every date value in the object graph, and it
                // overrides the default ISO format.
                setting.DateFormatString = uskjSetting.DateFormat; //转换日期格式使用

                // A new resolver is created per call, so property names always follow this call's
                // setting rather than an earlier one.
                setting.ContractResolver = new UsKJSONContractResolver(uskjSetting);//序列化规则
                if (uskjSetting.isNullValueIgnore)
                {
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                }



                Newtonsoft.Json.Formatting UsKFormat = Newtonsoft.Json.Formatting.Indented;//Newtonsoft.Json.Formatting.Indented缩进格式//Newtonsoft.Json.Formatting.None(json格式失效，一起在一行展示)
                // Indentation is used only when isNotSpace is false; with the default setting the
                // output is on one line.
                if (uskjSetting.isNotSpace)
                {
                    UsKFormat = Newtonsoft.Json.Formatting.None;//Newtonsoft.Json.Formatting.None(json格式失效，一起在一行展示)
                }
                result = Newtonsoft.Json.JsonConvert.SerializeObject(obj, UsKFormat, setting);
                return result;
            }
            catch (Exception exc)
            {
                UsKLogTools.E(System.Reflection.MethodInfo.GetCurrentMethod().Name + ":" + "json转换失败;objType=" + obj.GetType().ToString(), exc);
                return null;
            }
        }

        /// <summary>
        /// JSON表达式 转成json对象
        /// [{"key":"name","value":"zhangsan"},{"key":"age","value":"23"},{"key":"email":"sldkfjl"}]，type泛型为 Dictionary
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T UsK_Deserialize<T>(string json) where T : class
        {
            // An empty or null string returns null without being parsed or logged.
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            try
            {
                // This uses default serializer settings without the custom resolver, so names
                // shortened by isMoveLeft are not mapped back. Lower-cased names still bind,
                // because Json.NET falls back to a case-insensitive property match.
                Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
                System.IO.StringReader sr = new System.IO.StringReader(json);
                object o = serializer.Deserialize(new Newtonsoft.Json.JsonTextReader(sr), typeof(T));
                // The as cast yields null if the deserialized object is not a T. Parse failures
                // are logged, and they also return null.
                T result = o as T;
                return result;
            }
            catch (Exception exc)
            {
                UsKLogTools.E(System.Reflection.MethodInfo.GetCurrentMethod().Name + ":" + "json转换失败;json=" + json, exc);
                return default(T);
            }
        }

        public static T DeserializeObject<T>(string json)
        {
            // Unlike UsK_Deserialize, this neither catches nor logs, so invalid JSON throws to the
            // caller.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// This method does not use the custom resolver, so property names stay exactly as
        /// declared.
        /// </summary>
        public static string SerializeObject(object obj, bool isNotNull = true)
        {
            try
            {
                if (isNotNull)
                {
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                    // Leaving out null values also switches to indented output. With isNotNull
                    // false, nulls are written and the JSON is on one line.
                    var res = Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, setting);
                    return res;
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            }
            catch (Exception exc)
            {
                UsKLogTools.E(System.Reflection.MethodInfo.GetCurrentMethod().Name + ":" + "json转换失败;objType=" + obj.GetType().ToString(), exc);
                return null;
            }
        }

        /// <summary>
        /// The only difference from SerializeObjectV3 is the default for isToLowerCase: false here,
        /// so names stay as declared unless the caller asks otherwise.
        /// </summary>
        public static string SerializeObjectV2(object obj, bool isNotNull = true, bool isNotSpace = true, bool isToLowerCase = false, string JSDate = "yyyy-MM-dd HH:mm:ss")
        {
            UsKJSONSetting c = new UsKJSONSetting()
            {
                DateFormat = JSDate,
                isMoveLeft = false,
                isNullValueIgnore = isNotNull,
                isToLowerCase = isToLowerCase,
                isNotSpace = isNotSpace
            };
            return UsK_SerializeObject(obj, c);
        }

        /// <summary>
        /// Lower-cases property names by default and writes single-line JSON with nulls left out.
        /// </summary>
        public static string SerializeObjectV3(object obj, bool isNotNull = true, bool isNotSpace = true, bool isToLowerCase = true, string JSDate = "yyyy-MM-dd HH:mm:ss")
        {
            UsKJSONSetting c = new UsKJSONSetting()
            {
                DateFormat = JSDate,
                isMoveLeft = false,
                isNullValueIgnore = isNotNull,
                isToLowerCase = isToLowerCase,
                isNotSpace = isNotSpace
            };
            return UsK_SerializeObject(obj, c);
        }
        /// <summary>
        /// JSONSTR 转成JObj
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static Newtonsoft.Json.Linq.JObject UsK_String_To_JObject(string json)
        {
            // Returns null for input that is not a JSON object, including arrays, scalars, null
            // and malformed text, because the parse error is swallowed.
            Newtonsoft.Json.Linq.JObject o = null;
            try
            {
                o = Newtonsoft.Json.Linq.JObject.Parse(json);
            }
            catch (Exception)
            {
            }
            return o;
        }
        /// <summary>
        /// JObj根据Key取值，不区分大小写
        /// </summary>
        /// <param name="jObject"></param>
        /// <param name="jKey"></param>
        /// <returns></returns>
        public static string UsK_JObject_GetValue(Newtonsoft.Json.Linq.JObject jObject, string jKey)
        {
            if (jObject == null)
            {
                return null;
            }
            // Matches keys ignoring case, for example jKey "USERID" finds "userId". A missing key
            // gives null through the null-conditional operator.
            var res = jObject.GetValue(jKey, StringComparison.OrdinalIgnoreCase)?.Value<string>();
            return res;
        }
        /// <summary>
        /// JSON字符串根据Key取值，不区分大小写
        /// </summary>
        /// <param name="json"></param>
        /// <param name="jKey"></param>
        /// <returns></returns>
        public static string UsK_JObject_GetValue(string json, string jKey)
        {
            // Unparseable input becomes a null JObject, which the overload below turns into a null
            // result.
            Newtonsoft.Json.Linq.JObject jObject = UsK_String_To_JObject(json);
            return UsK_JObject_GetValue(jObject, jKey);
        }

        /// <summary>
        /// Re-serializes the JSON: iType 1 gives indented output, any other value gives compact
        /// output, and iType 3 additionally escapes the result for embedding in a string. If
        /// parsing fails, the input is returned, with tabs already removed when iType is 1.
        /// </summary>
        public static string UsK_JSON_Format(string jsonString, int iType)
        {
            try
            {
                //格式化json字符串
                Newtonsoft.Json.Formatting jsonFormat = Newtonsoft.Json.Formatting.None; //不格式化
                if (iType == 1)
                {
                    // Removes every tab character in the whole string, not just the indentation.
                    jsonString = jsonString.Replace("\t", "");
                    jsonFormat = Newtonsoft.Json.Formatting.Indented; //缩进格式
                }

                if (iType == 2) { }

                if (iType == 3) { }

                // Type 4: Formatting.None below writes no spaces outside the string values.
                if (iType == 4) { }

                //将json字符串进行格式化处理
                jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString), jsonFormat);

                if (iType == 3)
                {
                    // For example, {"a":1} becomes "{\"a\":1}" after ToString. Trimming the quote
                    // characters at both ends then leaves {\"a\":1}.
                    jsonString = Newtonsoft.Json.JsonConvert.ToString(jsonString).Trim(@"""".ToCharArray());
                }
            }
            catch (Exception) { }
            // Reached both after formatting and after a swallowed exception.
            return jsonString;
        }
    }


    #region 序列化JSON和反序列化JSOn帮助类

    /// <summary>
    /// 序列化JSON的设置，可扩展
    /// </summary>
    public class UsKJSONSetting
    {
        /// <summary>
        /// 属性名去掉首字符(长度大于1时)
        /// </summary>
        public bool isMoveLeft { get; set; }
        /// <summary>
        /// 属性名变为小写
        /// </summary>
        public bool isToLowerCase { get; set; }
        /// <summary>
        /// 空值不翻译
        /// </summary>
        public bool isNullValueIgnore { get; set; }
        /// <summary>
        /// 是否不格式化Json(一行展示)
        /// </summary>
        public bool isNotSpace { get; set; }
        /// <summary>
        /// datetime格式化
        /// //yyyy-MM-dd HH:mm:ss 格式化日期，通过传String化为时间格式后才能进行格式化操作
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// With these defaults, property names are lower-cased and kept whole, nulls are written,
        /// and output is on one line.
        /// </summary>
        public UsKJSONSetting()
        {
            this.isMoveLeft = false;
            this.isToLowerCase = true;
            this.isNullValueIgnore = false;
            this.isNotSpace = true;
            // The date pattern comes from the shared UsDateToolsFormatStr constant, not from a
            // literal here.
            this.DateFormat = UsDateToolsFormatStr.yyyy_MM_dd_HH_mm_ss;
        }
    }

    /// <summary>
    /// 序列化规则,
    /// </summary>
    public class UsKJSONContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        /// <summary>
        /// If this is null, ResolvePropertyName returns names unchanged.
        /// </summary>
        private UsKJSONSetting _setting = null;
        public UsKJSONContractResolver(UsKJSONSetting _setting)
        {
            this._setting = _setting;
        }

        /// <summary>
        /// Json.NET calls this once per property when it builds the contract for a type; the
        /// returned string is the JSON key.
        /// </summary>
        protected override string ResolvePropertyName(string propertyName)
        {
            string result = propertyName;
            try
            {
                if (result.ToLower() == "kid")
                {
                    result = propertyName;
                }
                if (this._setting != null)
                {
                    // Lower-casing runs before the first character is removed. For example,
                    // "KName" becomes "kname" and then "name".
                    if (this._setting.isToLowerCase)
                    {
                        result = result.ToLower();
                    }
                    if (this._setting.isMoveLeft)
                    {
                        // A one-character name is kept as it is, so no name is reduced to an empty
                        // key.
                        if (result.Length > 1)
                        {
                            result = result.Substring(1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                UsKLogTools.E(System.Reflection.MethodInfo.GetCurrentMethod().Name + ":" + propertyName, exc);
            }
            // If an exception is logged, the name as transformed so far is returned.
            return result;
        }
    }
    #endregion

}
