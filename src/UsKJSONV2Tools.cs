/*
 * Turns objects into JSON text with System.Text.Json and reformats JSON strings. All serializing
 * overloads except the one-argument SerializeObject pass through UsK_SerializeObject(object,
 * UsKJSONSetting). That method builds a fresh JsonSerializerOptions on each call: relaxed
 * escaping, a DateTime converter bound to the setting's format, an optional naming policy,
 * optional null skipping, and indentation unless isNotSpace is set. Serialization failures are
 * logged through UsKLogTools.E and return null instead of throwing. DeserializeObject uses default
 * options and lets exceptions escape. UsK_JSON_Format either re-emits parsed JSON or applies plain
 * text replacements.
 */
#region

using System;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    ///     需添加引用     System.Text.Json    注:.net iis 网站需要在web.config configuration中添加<runtime>
    ///     <assemblyBinding xmlns="urn:schemas-microsoft-com:asm.v1">
    ///         <dependentAssembly>
    ///             <assemblyIdentity name="System.Text.Json" publicKeyToken="cc7b13ffcd2ddd51" culture="neutral" />
    ///             <bindingRedirect oldVersion="0.0.0.0-5.0.0.1" newVersion="5.0.0.0" />
    ///         </dependentAssembly>
    ///     </assemblyBinding>
    /// </runtime>
    /// </summary>
    public class UsKJSONV2Tools
    {
        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns></returns>
        public static string SerializeObject(object obj)
        {
            try
            {
                var oOption = new JsonSerializerOptions();
                oOption.WriteIndented = true;
                oOption.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                var sResult = System.Text.Json.JsonSerializer.Serialize(obj, oOption);
                return sResult;
            }
            catch (Exception eE)
            {
                // On any failure, the method name and the runtime type of obj are logged, then
                // control falls through to the null return.
                UsKLogTools.E(MethodBase.GetCurrentMethod().Name + "~" + obj.GetType().ToString(), eE);
            }

            return null;
        }

        /// <summary>
        ///     反序列化
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">对象字符串</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string json)
        {
            // Uses default options, so the custom date converter and naming policy do not apply.
            // Property names match case-sensitively, dates must be in the default ISO 8601 form,
            // and parse errors reach the caller.
            return System.Text.Json.JsonSerializer.Deserialize<T>(json);
        }

        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns></returns>
        public static string SerializeObject(object obj, UsKJSONSetting uskjSetting)
        {
            // Straight pass-through to UsK_SerializeObject with the same setting object.
            return UsK_SerializeObject(obj, uskjSetting);
        }

        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="uskjSetting"></param>
        /// <returns></returns>
        public static string UsK_SerializeObject(object obj, UsKJSONSetting uskjSetting)
        {
            try
            {
                // The converter carries DateFormat into both writing and reading of DateTime
                // values, so every DateTime in the graph is written in that one pattern.
                var oOption = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                    Converters = { new JsonDateTimeConverter(uskjSetting.DateFormat) }
                };
                // The naming policy is installed when either of its options is set.
                if (uskjSetting.isToLowerCase || uskjSetting.isMoveLeft)
                {
                    // The policy keeps a reference to the same setting and reads its flags each
                    // time a name is converted.
                    oOption.PropertyNamingPolicy = new JsonLowerCaseNamingPolicy(uskjSetting);
                }

                if (uskjSetting.isNullValueIgnore)
                {
                    // WhenWritingNull drops properties whose value is null. Value-type defaults
                    // such as 0 or false are still written.
                    oOption.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
                }

                // When isNotSpace is false the output is indented across lines; otherwise it is
                // compact single-line JSON.
                if (!uskjSetting.isNotSpace)
                {
                    oOption.WriteIndented = true;
                }


                var sResult = System.Text.Json.JsonSerializer.Serialize(obj, oOption);
                return sResult;
            }
            catch (Exception eE)
            {
                // Same handling as the one-argument overload: the failure is logged with the
                // method name and object type, and null is returned.
                UsKLogTools.E(MethodBase.GetCurrentMethod().Name + "~" + obj.GetType().ToString(), eE);
            }

            return null;
        }

        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns></returns>
        public static string UsK_SerializeObject(object obj, bool isMoveLeft = false, bool isToLowerCase = true,
            bool isNullValueIgnore = false, string DateFormat = "yyyy-MM-dd HH:mm:ss")
        {
            // isNotSpace is not set here, so indentation follows UsKJSONSetting's own default for
            // that field. With the defaults, names are lower-cased and nulls are kept.
            var oSetting = new UsKJSONSetting
            {
                isMoveLeft = isMoveLeft,
                isToLowerCase = isToLowerCase,
                isNullValueIgnore = isNullValueIgnore,
                DateFormat = DateFormat
            };
            return UsK_SerializeObject(obj, oSetting);
        }

        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns></returns>
        public static string SerializeObjectV2(object obj, bool isNotNull = true, bool isNotSpace = true,
            bool isToLowerCase = false, string JSDate = "yyyy-MM-dd HH:mm:ss")
        {
            // Maps isNotNull to null skipping and isNotSpace to compact output. With all defaults
            // the result is compact, omits nulls, keeps names as declared and drops no prefix.
            var oSetting = new UsKJSONSetting
            {
                DateFormat = JSDate,
                isMoveLeft = false,
                isNullValueIgnore = isNotNull,
                isToLowerCase = isToLowerCase,
                isNotSpace = isNotSpace
            };
            return UsK_SerializeObject(obj, oSetting);
        }

        /// <summary>
        ///     序列化
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns></returns>
        public static string SerializeObjectV3(object obj, bool isNotNull = true, bool isNotSpace = true,
            bool isToLowerCase = true, string JSDate = "yyyy-MM-dd HH:mm:ss")
        {
            // Same as SerializeObjectV2 except that isToLowerCase defaults to true, so UserName
            // comes out as username.
            var oSetting = new UsKJSONSetting
            {
                DateFormat = JSDate,
                isMoveLeft = false,
                isNullValueIgnore = isNotNull,
                isToLowerCase = isToLowerCase,
                isNotSpace = isNotSpace
            };
            return UsK_SerializeObject(obj, oSetting);
        }

        /// <summary>
        ///     小写命名转换
        /// </summary>
        private class JsonLowerCaseNamingPolicy : JsonNamingPolicy
        {
            /// <summary>
            /// Shared reference to the caller's setting; the flags are not copied.
            /// </summary>
            private UsKJSONSetting oSetting = null;

            public JsonLowerCaseNamingPolicy(UsKJSONSetting c)
            {
                oSetting = c;
            }

            /// <summary>
            /// Lower-casing runs before the first character is dropped. With both flags, "UserName"
            /// becomes "username" and then "sername". A one-character name is never shortened, so
            /// "A" becomes "a" rather than empty.
            /// </summary>
            public override string ConvertName(string name)
            {
                // A null or empty name yields "" before either flag is looked at.
                if (string.IsNullOrEmpty(name) || name.Length == 0)
                {
                    return "";
                }

                if (oSetting.isToLowerCase)
                {
                    name = name.ToLower();
                }

                if (oSetting.isMoveLeft)
                {
                    if (name.Length > 1)
                    {
                        name = name.Substring(1);
                    }
                }

                return name;
            }
        }

        /// <summary>
        ///     DateTime转换
        /// </summary>
        private class JsonDateTimeConverter : JsonConverter<DateTime>
        {
            /// <summary>
            /// Pattern used for both writing and parsing, so the two stay in step.
            /// </summary>
            private readonly string DateTimeFormat;

            public JsonDateTimeConverter(string format)
            {
                DateTimeFormat = format;
            }

            public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert,
                JsonSerializerOptions options)
            {
                // Read expects a JSON string exactly in DateTimeFormat; the null provider means
                // current-culture rules. Text in another layout throws FormatException, and a
                // non-string token makes GetString throw.
                return DateTime.ParseExact(reader.GetString(), DateTimeFormat, null);
            }

            public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
            {
                // Formatting also uses the current culture because no provider is given.
                writer.WriteStringValue(value.ToString(DateTimeFormat));
            }
        }

        /// <summary>
        ///     对json字符串进行格式化操作，如需要gson格式转换为json格式
        /// </summary>
        /// <param name="jsonString">json字符串</param>
        /// <param name="iType">1=格式化，2=压缩，3=gson转json，4. gson转json（压缩）</param>
        /// <returns></returns>
        public static string UsK_JSON_Format(string jsonString, int iType)
        {
            try
            {
                // Types 3 and 4 work on the raw text by string replacement and never parse it.
                // Every other iType goes through JsonDocument below.
                if (iType == 3 || iType == 4)
                {
                    // Both types first remove three decoded substrings from the text.
                    jsonString = jsonString.Replace(UsKStrTools.UsK_StringDecoder("nosE8EKL9nCe9NHjmQAmMx++it8="), "")
                        .Replace(UsKStrTools.UsK_StringDecoder("ens91lyx1VaX43eWmDhvwSHYp+Q="), "")
                        .Replace(UsKStrTools.UsK_StringDecoder("d7Nn9GM2bFVL28cjdyC4RRaZEq4="), "");
                    if (iType == 3)
                    {
                        // Type 3 then replaces one decoded substring with another.
                        jsonString = jsonString.Replace(UsKStrTools.UsK_StringDecoder("PWEfmJ5TiCs5S4RKKmjxmA=="),
                            UsKStrTools.UsK_StringDecoder("Y6KgfiN3MV8kVf7Yu6rqzw=="));
                    }

                    if (iType == 4)
                    {
                        // Type 4 instead replaces a different substring with the same text that
                        // type 3 searches for.
                        jsonString =
                            jsonString.Replace(UsKStrTools.UsK_StringDecoder("Hdxv6ppG+lmVwrtrBlI3pnG+/fc="),
                                UsKStrTools.UsK_StringDecoder("PWEfmJ5TiCs5S4RKKmjxmA=="));
                    }

                    return jsonString;
                }


                var oOption = new JsonSerializerOptions();
                oOption.WriteIndented = true;
                oOption.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                // Only iType 2 turns indentation off. Both 1 and any value other than 2, 3 or 4
                // give indented output.
                if (iType == 2)
                {
                    oOption.WriteIndented = false;
                }


                // Parsing validates the text. Invalid JSON throws, the empty catch swallows the
                // exception, and the input is returned.
                using var oDoc = JsonDocument.Parse(jsonString);
                var sResult = System.Text.Json.JsonSerializer.Serialize(oDoc.RootElement, oOption);
                return sResult;
            }
            catch (Exception)
            {
            }

            // Reached only after an exception. For parse errors this is the input unchanged; for
            // types 3 and 4 it holds whatever replacement steps had been assigned before the
            // failure.
            return jsonString;
        }
    }
}
