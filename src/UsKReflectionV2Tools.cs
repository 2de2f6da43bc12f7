/*
 * Turns an object's public properties into lists or dictionaries of name and value items by
 * reflection. The generic overloads also attach each property's attribute of the given type, or
 * null when it has none; the non-generic overloads build plain items. The one-argument overloads
 * supply a config that keeps all properties, leaves keys as property names and strips no
 * character, then delegate to the config overloads. The Dict methods index those lists by key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 反射。V2
    /// </summary>
    public class UsKReflectionV2Tools
    {
        /// <summary>
        /// 扩展方法，用于将实体对象的所有属性转换为键值对的列表，并指定键的处理方式和返回属性的策略。
        /// </summary>
        /// <typeparam name="UsK_Reflection_Attr"></typeparam>
        /// <param name="_entity">要转换的实体对象。</param>
        /// <returns>包含实体属性名和属性值的键值对列表。</returns>
        public static List<UsKReflection_ObjectValueItem<UsK_Reflection_Attr>> UsK_EntityToList<UsK_Reflection_Attr>(object _entity) where UsK_Reflection_Attr : Attribute
        {
            // These settings override the config constructor's default of lower-casing keys.
            UsKReflection_Config tConfig = new UsKReflection_Config() { IsAllProperties = true, IsToLower = false, IsMoveLeftOne = false };
            return UsK_EntityToList<UsK_Reflection_Attr>(_entity, tConfig);
        }
        public static Dictionary<string, UsKReflection_ObjectValueItem<UsK_Reflection_Attr>> UsK_EntityToDict<UsK_Reflection_Attr>(object _entity) where UsK_Reflection_Attr : Attribute
        {
            var tKVList = UsK_EntityToList<UsK_Reflection_Attr>(_entity);
            Dictionary<string, UsKReflection_ObjectValueItem<UsK_Reflection_Attr>> tDict = new Dictionary<string, UsKReflection_ObjectValueItem<UsK_Reflection_Attr>>();
            foreach (var item in tKVList)
            {
                // Dictionary.Add throws on a repeated key and this method catches nothing, so such
                // an exception reaches the caller.
                tDict.Add(item.key, item);
            }
            return tDict;
        }
        /// <summary>
        /// 扩展方法，用于将实体对象的所有属性转换为键值对的列表，并指定键的处理方式和返回属性的策略。
        /// </summary>
        /// <typeparam name="UsK_Reflection_Attr"></typeparam>
        /// <param name="_entity">要转换的实体对象。</param>
        /// <param name="config">配置的</param>
        /// <returns>包含实体属性名和属性值的键值对列表。</returns>
        public static List<UsKReflection_ObjectValueItem<UsK_Reflection_Attr>> UsK_EntityToList<UsK_Reflection_Attr>(object _entity, UsKReflection_Config config) where UsK_Reflection_Attr : Attribute
        {
            List<UsKReflection_ObjectValueItem<UsK_Reflection_Attr>> result = new List<UsKReflection_ObjectValueItem<UsK_Reflection_Attr>>();
            // A null _entity throws here, before the try block, so that exception reaches the
            // caller.
            Type entityType = _entity.GetType();
            try
            {
                // GetProperties yields the public instance and static properties. Their order is
                // not guaranteed, so list order should not be relied on.
                foreach (var prop in entityType.GetProperties())
                {
                    // Null when the property lacks the attribute. More than one attribute of that
                    // type throws AmbiguousMatchException, which ends the loop through the catch.
                    UsK_Reflection_Attr? attr = prop.GetCustomAttribute<UsK_Reflection_Attr>();

                    string _tempKey = prop.Name;
                    // 检查键名是否需要转换为小写
                    if (config.IsToLower)
                    {
                        _tempKey = _tempKey.ToLower();
                    }

                    // 检查是否要剔除第一个字符
                    if (config.IsMoveLeftOne && _tempKey.Length > 1)
                    {
                        // Runs after lower-casing and only on keys of two or more characters:
                        // "_Id" with both options set becomes "id", while "X" stays "X".
                        _tempKey = _tempKey.Substring(1);
                    }
                    // Indexer properties need arguments, so GetValue throws for them. Any
                    // exception from a property ends the loop and is logged, and the items
                    // gathered so far are returned.
                    object? value = prop.GetValue(_entity);
                    // 添加属性名和处理后的属性值到结果列表中
                    string _valueStr = value?.ToString() ?? string.Empty;
                    bool IsAdd = false;
                    // A value is kept when its ToString text is non-empty. A null value, or one
                    // whose text is empty, is kept only when IsAllProperties is true. For example,
                    // with IsAllProperties false, a null Name and an empty-string Code are both
                    // dropped, while an Age of 0 is kept because its text is "0".
                    if (!string.IsNullOrEmpty(_valueStr))
                    {
                        IsAdd = true;
                    }
                    else
                    {
                        if (config.IsAllProperties)
                        {
                            IsAdd = true;
                        }
                    }
                    if (IsAdd)
                    {
                        // The item keeps the original value object, not its string form.
                        result.Add(new UsKReflection_ObjectValueItem<UsK_Reflection_Attr>() { key = _tempKey, value = value , attr = attr });
                    }
                    
                }
            }
            catch (Exception e)
            {
                UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name, e, LogType.UsException);
            }
            return result;
        }

        /// <summary>
        /// 扩展方法，用于将实体对象的所有属性转换为键值对的列表，并指定键的处理方式和返回属性的策略。
        /// </summary>
        /// <param name="_entity">要转换的实体对象。</param>
        /// <returns>包含实体属性名和属性值的键值对列表。</returns>
        public static List<UsKReflection_Data_Item> UsK_EntityToList(object _entity )
        {
            UsKReflection_Config tConfig = new UsKReflection_Config() { IsAllProperties = true, IsToLower = false, IsMoveLeftOne = false };
            return UsK_EntityToList(_entity, tConfig);
        }
        public static Dictionary<string, UsKReflection_Data_Item> UsK_EntityToDict(object _entity)
        {
            var tKVList = UsK_EntityToList(_entity);
            Dictionary<string, UsKReflection_Data_Item> tDict = new Dictionary<string, UsKReflection_Data_Item>();
            foreach (var item in tKVList)
            {
                tDict.Add(item.key, item);
            }
            return tDict;
        }
        /// <summary>
        /// 扩展方法，用于将实体对象的所有属性转换为键值对的列表，并指定键的处理方式和返回属性的策略。
        /// </summary>
        /// <param name="_entity">要转换的实体对象。</param>
        /// <param name="config">配置的</param>
        /// <returns>包含实体属性名和属性值的键值对列表。</returns>
        public static List<UsKReflection_Data_Item> UsK_EntityToList(object _entity, UsKReflection_Config config)
        {
            // Same steps as the generic overload above but without reading attributes, so an
            // entity yields the same keys and values through either overload.
            List<UsKReflection_Data_Item> result = new List<UsKReflection_Data_Item>();
            Type entityType = _entity.GetType();
            try
            {
                foreach (var prop in entityType.GetProperties())
                {
                    string _tempKey = prop.Name;
                    // 检查键名是否需要转换为小写
                    if (config.IsToLower)
                    {
                        _tempKey = _tempKey.ToLower();
                    }

                    // 检查是否要剔除第一个字符
                    if (config.IsMoveLeftOne && _tempKey.Length > 1)
                    {
                        _tempKey = _tempKey.Substring(1);
                    }
                    object? value = prop.GetValue(_entity);
                    // 添加属性名和处理后的属性值到结果列表中
                    string _valueStr = value?.ToString() ?? string.Empty;
                    bool IsAdd = false;
                    if (!string.IsNullOrEmpty(_valueStr))
                    {
                        IsAdd = true;
                    }
                    else
                    {
                        if (config.IsAllProperties)
                        {
                            IsAdd = true;
                        }
                    }
                    if (IsAdd)
                    {
                        result.Add(new UsKReflection_Data_Item() { key = _tempKey, value = value });
                    }
                }
            }
            catch (Exception e)
            {
                UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name, e, LogType.UsException);
            }
            return result;
        }
    }
    public partial class UsKReflection_ObjectValueItem<UsK_Reflection_Attr> : UsKReflection_Data_Item where UsK_Reflection_Attr : Attribute
    {
        /// <summary>
        /// Attribute found on the property, or null when it has none.
        /// </summary>
        public UsK_Reflection_Attr? attr { get; set; }
    }
    public partial class UsKReflection_Data_Item
    {
        public string key { get; set; }
        /// <summary>
        /// The property's value as read, which may be null.
        /// </summary>
        public object? value { get; set; } 
    }

    public partial class UsKReflection_Config
    {
        public  bool IsToLower { get; set; }          // 是否将键名转换为小写
        public  bool IsMoveLeftOne { get; set; }      // 是否剔除键名的第一个字符
        /// <summary>
        /// When false, properties whose value is null or has empty ToString text are left out.
        /// </summary>
        public  bool IsAllProperties { get; set; }
        public UsKReflection_Config()
        { 
            // Unlike the config the one-argument overloads build, a plain new config lower-cases
            // keys.
            IsToLower = true;       // 默认是否将键名转换为小写
            IsMoveLeftOne = false;   // 默认是否剔除键名的第一个字符
            IsAllProperties = true;
        }
    }
}
