/*
 * Copies values from DataRow columns or string-keyed dictionaries into object properties, turns
 * objects into dictionaries, and deep-clones object graphs. The mappers pair each public property
 * with a column or key, optionally after cutting leading characters from the property name. They
 * convert the value through string-based extension converters chosen by the property's type name.
 * A failure on one property is logged and the loop moves on. The target entity is filled in place
 * and returned. Two clone paths exist: a recursive copy by reflection and a System.Text.Json round
 * trip.
 */
using dGxFXdogr5INHyFdCFH;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 通用工具类
    /// </summary>
    public class UsKReflectionTools
    {
        /// <summary>
        /// (已选择)资料赋值
        /// </summary>
        /// <param name="dr">源串</param>
        /// <param name="Entity">返回实体</param>
        /// <param name="isMoveLeftOne">是否移除左侧第一个字母比如 t_user移除t ，影响转化率</param>
        /// <param name="iMoveLeft">移除的长度</param>
        /// <returns></returns>
        public static object UsK_DataRowToEntity(DataRow dr, object Entity, bool isMoveLeftOne = true, int iMoveLeft = 1)
        {

            // Passes straight to the shared core; the history variant below makes the identical
            // call.
            return DataRowToEntityCore(dr, Entity, isMoveLeftOne, iMoveLeft);

        }

        /// <summary>
        /// (已选择)历史库专用
        /// </summary>
        /// <param name="dr">源串</param>
        /// <param name="Entity">返回实体</param>
        /// <param name="isMoveLeftOne">是否移除左侧第一个字母比如 t_user移除t ，影响转化率</param>
        /// <param name="iMoveLeft">移除的长度</param>
        /// <returns></returns>
        public static object UsK_DataRowToEntity_History(DataRow dr, object Entity, bool isMoveLeftOne = true, int iMoveLeft = 1)
        {

            // Same core and same arguments as UsK_DataRowToEntity, so both give the same result.
            return DataRowToEntityCore(dr, Entity, isMoveLeftOne, iMoveLeft);
        }


        #region 引用 datarow to 实体的转化 

        //DataRow to 实体
        private static object DataRowToEntityCore(DataRow dr, object Entity, bool isMoveLeftOne = true, int iMoveLeft = 1)
        {
            // A null Entity throws here, before any property is visited.
            Type t = Entity.GetType();
            for (int i = 0; i < t.GetProperties().Length; i++)
            {
                PropertyInfo pi = t.GetProperties()[i];
                string piname = pi.Name;
                Type propType = pi.PropertyType;
                // Nullable<T> is unwrapped so that, for example, int? goes through the same
                // type-name checks as int.
                Type underlyingType = Nullable.GetUnderlyingType(propType) ?? propType;
                string pityp = underlyingType.Name.ToLower();
                if (isMoveLeftOne)
                {
                    // Example: property "FUserName" with iMoveLeft 1 looks for column "UserName";
                    // a name shorter than iMoveLeft makes Substring throw outside the try, which
                    // ends the whole call.
                    piname = piname.Substring(iMoveLeft);
                }
                string drg = "";
                try
                {
                    // Properties with no matching column keep their current value.
                    if (dr.Table.Columns.Contains(piname))
                    {
                        // Ext_IsDBNull turns the cell into a string, and every later conversion
                        // parses that string.
                        drg = dr[piname].Ext_IsDBNull();
                        // The column's type name is checked first and then the property's; all
                        // checks are substring matches on lowercased names, so the first branch
                        // that matches wins.
                        string drtyp = dr.Table.Columns[piname].DataType.Name.ToLower();
                        //数据表为Date类型
                        if (drtyp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-870144999 ^ -870144319)) >= 0)
                        {
                            //Get建值
                            if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1368517380 ^ 1368518564)) >= 0)
                            {
                                // In the date-column branch, one property type receives the parsed
                                // DateTime.
                                pi.SetValue(Entity, drg.Ext_ToDateTime(), null);
                            }
                            else //非Get建值
                            {
                                // Any other property type receives the date passed through
                                // UsKDateTools.BrateBexDateFormat with the YYYYMMDD option.
                                pi.SetValue(Entity, UsKDateTools.BrateBexDateFormat(drg.Ext_ToDateTime(), UsDateToolsFormat.YYYYMMDD), null);
                            }
                        }
                        else
                        {

                            // For other columns the property type name picks the converter, tried
                            // in this order: DateTime, Ext_ToInt, Ext_ToSingle, Ext_ToDouble,
                            // Ext_ToDecimal, then boolean and text.
                            if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1978714283 ^ 1978715147)) >= 0)
                            {
                                pi.SetValue(Entity, drg.Ext_ToDateTime(), null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-2122604029 ^ -2122604351)) >= 0)
                            {
                                pi.SetValue(Entity, drg.Ext_ToInt(), null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-1598370488 ^ -1598370238)) >= 0)
                            {
                                pi.SetValue(Entity, drg.Ext_ToSingle(), null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1368517380 ^ 1368517096)) >= 0)
                            {
                                pi.SetValue(Entity, drg.Ext_ToDouble(), null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1676539794 ^ 1373660219 ^ 839751341)) >= 0)
                            {
                                pi.SetValue(Entity, drg.Ext_ToDecimal(), null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1580985909 ^ 1580984985)) >= 0)//布尔
                            {
                                // The boolean is true only when the cell text exactly equals one
                                // fixed literal; any other text gives false.
                                pi.SetValue(Entity, drg == bbSDRZoAVpiplI33Z0q.sfloHt5j48(1592277729 ^ 1592277499) ? true : false, null);
                            }
                            else if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(2004626822 ^ 2004625720)) >= 0)
                            {
                                // This branch assigns the raw cell text unchanged.
                                pi.SetValue(Entity, drg, null);
                            }
                            else
                            {
                                //多层次的数组
                                if (pityp.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-830723500 ^ -830722424)) >= 0)
                                {
                                    // The full type name also contains the names of any generic
                                    // arguments; when it holds the fixed text, nothing is assigned
                                    // and the property keeps its value.
                                    string tFull = pi.PropertyType.FullName.ToLower();
                                    if (tFull.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1580985909 ^ 1580985053)) < 0)
                                        pi.SetValue(Entity, drg, null);
                                }
                                else
                                {
                                    // Any other type gets the raw string; SetValue throws for a
                                    // property that cannot hold a string, and that is caught and
                                    // logged below.
                                    pi.SetValue(Entity, drg, null);
                                }
                            }

                        }
                    }


                }
                catch (Exception rEx)
                {
                    // The error is logged under the method name and the loop goes on with the next
                    // property.
                    UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name, rEx, LogType.ErrorMessage);
                }

            }
            // The object returned is the same instance that was passed in.
            return Entity;
        }
        #endregion
        /// <summary>
        ///  (已选择)字典转对象 
        ///  会进行 ： sql替换---转整数
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="entity"></param>
        /// <param name="isMoveLeft"></param>
        /// <param name="jarray"></param>
        /// <returns></returns>
        public static object UsK_DictionaryToEntity(Dictionary<string, object> dict, object entity,
            bool isMoveLeft = true, string jarray = "jarray")
        {
            // The jarray argument names the runtime type whose values are joined into a single
            // string.
            return DictionaryToEntityCore(dict, entity, isMoveLeft, jarray);
        }

        /// <summary>
        ///  字典转对象 
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="entity"></param>
        /// <param name="isMoveLeft"></param>
        /// <param name="jarray"></param>
        /// <returns></returns>
        private static object DictionaryToEntityCore(Dictionary<string, object> dict, object entity,
            bool isMoveLeft = true, string jarray = "jarray")
        {
            Type t = entity.GetType();
            string dkey = "";
            for (int i = 0; i < t.GetProperties().Length; i++)
            {
                PropertyInfo pi = t.GetProperties()[i];
                // The name is lowercased and one leading character is dropped when isMoveLeft is
                // set; for example "FUserName" becomes "username", which matches the keys
                // "UserName" or "USERNAME".
                string piname = pi.Name.ToLower();
                if (isMoveLeft)
                {
                    piname = piname.Substring(1);
                }

                string dvalue = "";
                Type pageType = pi.PropertyType;
                Type underlyingType2 = Nullable.GetUnderlyingType(pageType) ?? pageType;
                // The full type name includes the namespace, for example "system.int32", and
                // nullable types are unwrapped first.
                string pityp2 = underlyingType2.FullName.ToLower();

                // The dictionary is scanned in full for each property, comparing keys in
                // lowercase.
                foreach (KeyValuePair<string, object> kv in dict)
                {
                    dkey = kv.Key.ToLower();
                    if (piname == dkey)
                    {
                        try
                        {
                            // A null value skips the break below, so the scan continues and a
                            // later key that differs only in case can still supply the value.
                            if (kv.Value == null)
                                continue;
                            string vtyp = kv.Value.GetType().Name.ToLower();
                            // The value's type name is compared in lowercase with jarray; a value
                            // whose type name matches but is not a Newtonsoft JArray fails the
                            // cast, and that error is logged.
                            if (vtyp == jarray)
                            {

                                Newtonsoft.Json.Linq.JArray jarr = (Newtonsoft.Json.Linq.JArray)kv.Value;
                                dvalue = "";
                                foreach (object item in jarr)
                                {
                                    // Each item's ToString is followed by a fixed separator.
                                    dvalue += item.ToString() + bbSDRZoAVpiplI33Z0q.sfloHt5j48(-682885999 >> 2 ^ -170721494);
                                }

                                // Trim strips the separator characters from both ends, removing
                                // the trailing one; the joined string is then assigned, so the
                                // property must accept a string.
                                dvalue = dvalue.Trim(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-2080745143 ^ -2080745145)
                                    .ToCharArray()); //分隔符去掉
                                pi.SetValue(entity, dvalue, null); //jarray数组
                            }
                            else
                            {
                                object jvalue = kv.Value;
                                if (jvalue == null)
                                    continue;
                                // For this one type-name match nothing is assigned and the
                                // property keeps its value.
                                if (pityp2.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1016923069 ^ 1016923819)) >=
                                    0) //用json外壳直接抛出
                                {
                                }
                                else
                                {
                                    // Array properties are skipped.
                                    if (pi.PropertyType.IsArray)
                                        continue;
                                    if (pityp2.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-2122604029 ^ -2122604351)) >= 0)
                                    {
                                        // Integers go through the string form and then Ext_ToInt.
                                        int jint = jvalue.Ext_IsDBNull().Ext_ToInt();
                                        pi.SetValue(entity, jint, null);
                                    }
                                    else if (pityp2.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(-250736706 ^ -250737396)) >=
                                             0)
                                    {
                                        // String properties receive the text after it passes
                                        // through Ext_SQLBadChar_Basic.
                                        pi.SetValue(entity, jvalue.Ext_IsDBNull().Ext_SQLBadChar_Basic(), null);
                                    }
                                    else if (pityp2.IndexOf(bbSDRZoAVpiplI33Z0q.sfloHt5j48(2070761959 ^ 2070762283)) >= 0)
                                    {
                                        // true only when the text exactly equals one fixed
                                        // literal; anything else gives false.
                                        bool bs =
                                            (jvalue.Ext_IsDBNull() == bbSDRZoAVpiplI33Z0q.sfloHt5j48(643795445 ^ 643795695)) ? true : false;
                                        pi.SetValue(entity, bs, null);
                                    }
                                    else
                                    {
                                        // Other types are assigned the raw value; if the type does
                                        // not match, SetValue throws and the error is logged.
                                        pi.SetValue(entity, jvalue, null);
                                    }
                                }
                            }
                        }
                        catch (Exception rE)
                        {
                            UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name, rE, LogType.ErrorMessage);
                        }

                        // The scan stops at the first matching key, even if assigning it failed.
                        break;
                    }
                }
            }

            return entity;
        }


        /// <summary>
        /// (已选择)对象映射成字典，移成小写,true,过滤,1
        /// </summary>
        /// <param name="Entity"></param>
        /// <param name="IsToLower"></param>
        /// <param name="IsMoveLeftOne"></param>
        /// <param name="isAllProperties"></param>
        /// <returns></returns>
        public static Dictionary<string, object> UsK_Get_EntityToDictionary_OneConfig(object Entity,
            bool IsToLower = true, bool IsMoveLeftOne = false, bool isAllProperties = false)
        {
            // The key comparer is case-sensitive, so with IsToLower false "Name" and "name" are
            // separate keys.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            Type t = Entity.GetType();
            string piname = "";
            string pivalue = "";
            for (int i = 0; i < t.GetProperties().Length; i++)
            {
                PropertyInfo pi = t.GetProperties()[i];
                piname = pi.Name;
                if (IsToLower) piname = piname.ToLower();

                if (IsMoveLeftOne)
                {
                    // Runs after lowercasing, so "FName" becomes "name".
                    piname = piname.Substring(1);
                }

                object jo = pi.GetValue(Entity, null);
                // The string form only decides whether the property is included; the dictionary
                // stores the original object jo.
                pivalue = jo.Ext_IsDBNull(); //防止 null

                bool isAdd = false;

                // A property is included when its text form is non-empty, or always when
                // isAllProperties is set.
                if (!string.IsNullOrEmpty(pivalue))
                {
                    isAdd = true;
                }

                if (isAllProperties)
                {
                    isAdd = true;
                }

                if (isAdd)
                {
                    // When two properties map to the same key after lowercasing or trimming, the
                    // first one read is kept.
                    if (dic.ContainsKey(piname) == false)
                    {
                        dic.Add(piname, jo);
                    }
                }
            }

            return dic;
        }

        public static T UsK_DeepCloneByReflect<T>(T source)
        {
            // null gives default.
            if (source == null) return default!;

            Type type = source.GetType();
            // 值类型/字符串 原样返回（集合的元素也经过这里）
            if (type.IsValueType || type == typeof(string)) return source;
            // 数组、字典、非泛型列表：逐项克隆到同类型的新集合
            if (source is Array array)
            {
                // Array.Clone makes a copy with the same element type, and each element is then
                // replaced by its own recursive clone.
                Array cloneArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) cloneArray.SetValue(UsK_DeepCloneByReflect(array.GetValue(i)), i);
                return (T)(object)cloneArray;
            }
            if (source is System.Collections.IDictionary dictionary)
            {
                // The dictionary type needs a parameterless constructor; keys as well as values
                // are cloned.
                var cloneDict = (System.Collections.IDictionary)Activator.CreateInstance(type)!;
                foreach (System.Collections.DictionaryEntry entry in dictionary) cloneDict.Add(UsK_DeepCloneByReflect(entry.Key), UsK_DeepCloneByReflect(entry.Value));
                return (T)cloneDict;
            }
            // Generic lists skip this branch and go to the property copy below.
            if (source is System.Collections.IList list && !type.IsGenericType)
            {
                var cloneList = (System.Collections.IList)Activator.CreateInstance(type)!;
                foreach (object item in list) cloneList.Add(UsK_DeepCloneByReflect(item));
                return (T)cloneList;
            }
            // The type needs a public parameterless constructor, or Activator throws.
            object target = Activator.CreateInstance(type)!;

            // 递归获取所有公共实例属性
            List<PropertyInfo> properties = new List<PropertyInfo>();
            Type currentType = type;

            // Walks from the runtime type up through its base types, collecting public instance
            // properties at each level.
            while (currentType != null && currentType != typeof(object))
            {
                PropertyInfo[] props = currentType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                properties.AddRange(props);
                currentType = currentType.BaseType!;
            }

            foreach (PropertyInfo prop in properties)
            {
                // Properties that cannot be both read and written are skipped, so get-only members
                // keep whatever the constructor set.
                if (!prop.CanRead || !prop.CanWrite) continue;

                object? value = prop.GetValue(source);

                if (value == null)
                {
                    prop.SetValue(target, null);
                    continue;
                }

                // The runtime type is used, not the declared one, so a derived object in a
                // base-typed property is cloned as the derived type.
                Type propType = value.GetType();

                // 值类型/字符串/枚举 直接复制
                if (propType.IsValueType || propType == typeof(string) || propType.IsEnum)
                {
                    // Value types are copied by value, and strings are shared because they are
                    // immutable.
                    prop.SetValue(target, value);
                }
                // 集合（List/ 类型）递归克隆
                else if (value is System.Collections.IEnumerable enumerable && !propType.IsArray && propType.IsGenericType && !(value is System.Collections.IDictionary))
                {
                    // 不处理数组、字典和非泛型集合，单独处理
                    Type innerType = propType.GetGenericArguments()[0];
                    // Any generic enumerable that is not a dictionary is rebuilt as a List of its
                    // first generic argument; for example a List<Order> becomes a new List<Order>
                    // of cloned Order objects.
                    Type listType = typeof(List<>).MakeGenericType(innerType);
                    object cloneList = Activator.CreateInstance(listType)!;
                    // Add is looked up by name on the constructed list type and called for each
                    // cloned item.
                    MethodInfo addMethod = listType.GetMethod(bbSDRZoAVpiplI33Z0q.sfloHt5j48(974686113 ^ 974684911))!;

                    foreach (object item in enumerable)
                    {
                        // 🔥 核心：直接递归调用自身！自己调用自己！
                        object cloneItem = UsK_DeepCloneByReflect(item);
                        addMethod.Invoke(cloneList, new object[] { cloneItem });
                    }

                    prop.SetValue(target, cloneList);
                }
                else
                {
                    // 普通类 递归
                    // 🔥 递归调用自己
                    object cloneObj = UsK_DeepCloneByReflect(value);
                    // Other reference values, including arrays and dictionaries, go through the
                    // top-level branches of this method.
                    prop.SetValue(target, cloneObj);
                }
            }

            return (T)target;
        }

        /// <summary>
        /// 深克隆（JSON 序列化）
        /// </summary>
        public static T UsK_DeepCloneByJson<T>(T source)
        {
            // null gives default without serializing.
            if (source == null) return default;

            // 序列化配置
            var options = new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = false,
                DefaultBufferSize = 1024,

                // 保留对象引用
                ReferenceHandler = ReferenceHandler.Preserve
            };
            // 原生工具序列化 + 反序列化
            string json = JsonSerializer.Serialize(source, options);
            // ReferenceHandler.Preserve writes $id and $ref metadata, so shared references and
            // cycles are rebuilt; IncludeFields also copies public fields, and only members the
            // serializer can write and read back carry over.
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
