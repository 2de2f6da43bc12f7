/*
 * Loads language packs from disk and maps one pack onto a typed object, filling gaps from
 * attribute defaults. Each subfolder of the Language path is one pack, keyed by folder name, whose
 * top-level *.language.json files are merged into one key/value dictionary. The whole set is read
 * once and cached in Language_Cache for the process. KRead_Language<T> picks a pack by turning a
 * KLanguage_Type into its folder name. It round-trips that dictionary through JSON into T, then
 * walks T's properties so that any left null or empty take the zh_CN value of their
 * K_Attr_I18NAttribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RallaNex.BrateBex {
    /// <summary>
    /// 语言工具库
    /// </summary>
    public class KLanguageTools {
        private static Dictionary<string, KLanguage_Item> Language_Cache = null;
        private static readonly object locker = new object();
        private static string language_path = "Language";

        /// <summary>
        /// 获取所有的语言JSON
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, KLanguage_Item> KReadAll_Language() {
            // After the first load, the cache is returned as is, so files added or edited later
            // are not seen.
            if (Language_Cache == null) {
                lock (locker) {
                    Language_Cache = KReed_Language();
                }
            }
            return Language_Cache;
        }
        private static Dictionary<string, KLanguage_Item> KReed_Language() {
            Dictionary<string, KLanguage_Item> kJs = new Dictionary<string, KLanguage_Item>();
            var filePathList = new List<string>();

            // A missing Language folder yields an empty dictionary, so every lookup falls back to
            // attribute defaults.
            string path = UsKMapPath.UsPath(language_path);
            DirectoryInfo Folder = new DirectoryInfo(path);
            if (!Folder.Exists)
                return kJs;

            //遍历文件夹下所有子文件夹及子文件
            DirectoryInfo[] Folders = Folder.GetDirectories();
            // The folder name is used verbatim as the pack key and must match the NwoTypeString
            // form of a language, such as "Chinese-PRC".
            string key = "";
            foreach (DirectoryInfo subFolder in Folders) {
                //得到最后一级文件夹名称
                key = subFolder.Name;
                //文件夹对应的K_Language_Item
                KLanguage_Item kLanguage = KRead_Folder(subFolder.FullName);
                //加载当前文件夹下所有json文件
                kJs.Add(key, kLanguage);
            }
            return kJs;
        }

        /// <summary>
        /// 加载指定文件夹下所有.language.json
        /// </summary>
        /// <param name="foldPath"></param>
        private static KLanguage_Item KRead_Folder(string foldPath) {
            KLanguage_Item kLanguage = new KLanguage_Item();
            kLanguage.language = new Dictionary<string, object>();
            // Only files directly in the folder are read; nested folders are ignored.
            foreach (string path in Directory.EnumerateFiles(foldPath, "*.language.json", SearchOption.TopDirectoryOnly))
            {
                var fileR = UsKFileTools.UsKFileRead(path);
                // A file whose read result is not 0 is skipped, and the rest of the folder still
                // loads.
                if (fileR.result == 0) {
                    //解析文件数据
                    Dictionary<string, Object> fileDictionary = UsKJSONTools.DeserializeObject<Dictionary<string, Object>>(fileR.msg);
                    //已有的键不覆盖
                    foreach (var kfile in fileDictionary.Keys) {
                        // When two files define the same key, the first file enumerated keeps its
                        // value.
                        if (!kLanguage.language.ContainsKey(kfile)) {
                            kLanguage.language.Add(kfile, fileDictionary[kfile]);
                        }
                    }
                }
            }
            return kLanguage;
        }

        /// <summary>
        /// 读取语言包
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, KLanguage_Item> KRead_Language() {
            return KReadAll_Language();
        }
        /// <summary>
        /// 获取当前语言
        /// </summary>
        /// <returns></returns>
        private static KLanguage_Type NowType() {
            return KLanguageSet.GetInstance().GetLanguage();
        }
        private static string NwoTypeString(KLanguage_Type type) {
            // Underscores become hyphens, so Chinese_PRC gives "Chinese-PRC", the folder name the
            // pack is looked up by.
            return type.ToString().Replace("_", "-");
        }
        /// <summary>
        /// 读取指定语言,为空的属性进行默认语言赋值
        /// </summary>
        /// <returns></returns>
        public static T KRead_Language<T>() where T : new() {
            KLanguage_Type type = NowType();
            return KRead_Language<T>(type);
        }
        /// <summary>
        /// 读取指定语言,为空的属性进行默认语言赋值
        /// </summary>
        /// <param name="type2">语言</param>
        /// <returns></returns>
        public static T KRead_Language<T>(KLanguage_Type type2) where T : new() {
            // Both branches end in LanguageSetDefaultValues, so the caller gets a T either way,
            // built from the pack or from defaults alone.
            string type = NwoTypeString(type2);
            //获取所有语言包
            var languages = KReadAll_Language();
            //如果指定语言包存在
            if (languages.ContainsKey(type)) {
                //指定语言包item
                KLanguage_Item kLanguage = languages[type];
                //指定语言包Dictionary<key,value>
                string kLanguage_Json = UsKJSONTools.SerializeObject(kLanguage.language, true);
                //指定语言包-item-DeserializeObject
                T kLanguageitem = UsKJSONTools.DeserializeObject<T>(kLanguage_Json);
                //指定语言包-item-DeserializeObject-不匹配进行属性赋值
                LanguageSetDefaultValues(kLanguageitem);
                //返回item
                return kLanguageitem;
            } else {
                // With no pack for this language, every property starts at its constructor value
                // and only null or empty ones get defaults.
                T kLanguage = new T();
                LanguageSetDefaultValues(kLanguage);
                return kLanguage;
            }
        }

        /// <summary>
        /// 对象为空则从特性中进行赋值
        /// </summary>
        /// <param name="obj"></param>
        public static void LanguageSetDefaultValues(object obj) {
            // Null is tolerated because the method also runs on nested property values.
            if (obj == null) return;
            // 获取对象的类型对象
            var type = obj.GetType();

            // 遍历所有公共实例属性（含基类）
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in properties) {
                // 检查是否可写
                if (!prop.CanWrite) continue;

                // 获取属性值
                var value = prop.GetValue(obj);
                // A value counts as missing when it is null or its ToString() is empty. A
                // non-nullable value type such as an int 0 prints "0", so it is never replaced.
                if (value == null || value.ToString() == "") {
                    // 获取自定义特性
                    var attr = prop.GetCustomAttribute<K_Attr_I18NAttribute>();
                    if (attr != null) {
                        // The attribute's zh_CN value is assigned whatever the current language
                        // is.
                        prop.SetValue(obj, attr.zh_CN);
                    }
                } else {
                    // 递归处理非值类型的属性（如嵌套对象）
                    // 排除基本类型和string类型
                    if (!prop.PropertyType.IsValueType &&
                        !typeof(string).IsAssignableFrom(prop.PropertyType)) {
                        // A non-empty reference property other than string is walked in turn, so
                        // defaults also fill nested objects.
                        LanguageSetDefaultValues(value);
                    }
                }
            }
        }
    }
}
