/*
 * Copies property values from one object onto another by matching property names through
 * reflection, converting each value to the destination property's type. AutoCopyMapping walks the
 * source or the destination properties depending on mode. It writes through PropertyInfo_SetValue,
 * which picks a conversion by searching the lower-cased destination type name for keywords.
 * AutoCopyMappingV2 walks the source properties, maps their names with ProcessPropertyName, and
 * writes through SafeSetPropertyValue and SafeConvert, which handle null, Nullable<T>, enums and
 * many value types. Failures are logged per property and the copy carries on.
 */
#region

using System;
using System.Reflection;
using RallaNex.BrateBex.Resources;
using RallaNex.BrateBex.UsFile;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    ///     对象相关的操作类
    /// </summary>
    public class UsKObjTools
    {
        /// <summary>
        ///     自动化赋值模式
        /// </summary>
        public enum UsKAutoCopyModel
        {
            /// <summary>
            ///     直接赋值
            /// </summary>
            NoMove,

            /// <summary>
            ///     剪切Src对象
            /// </summary>
            MoveSrcOne,

            /// <summary>
            ///     剪切Des对象
            /// </summary>
            MoveDesOne
        }

        /// <summary>
        ///     自动映射
        /// </summary>
        /// <typeparam name="Des"></typeparam>
        /// <typeparam name="Src"></typeparam>
        /// <param name="des"></param>
        /// <param name="src"></param>
        /// <param name="mode"></param>
        /// <param name="iMoveLength"></param>
        public static void AutoCopyMapping<Des, Src>(Des des, Src src, UsKAutoCopyModel mode = UsKAutoCopyModel.NoMove,
            int iMoveLength = 1)
        {
            // IgnoreCase lets a looked-up name match whatever its letter case, so source
            // "userName" finds destination "UserName".
            var a = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public;
            // NoMove and MoveSrcOne iterate the source's runtime properties; MoveDesOne iterates
            // the destination's.
            if (mode == UsKAutoCopyModel.NoMove || mode == UsKAutoCopyModel.MoveSrcOne)
            {
                //只用源Model属性进行遍历和赋值
                var srcPIs = src.GetType().GetProperties();
                var type_des = des.GetType();
                foreach (var item_src in srcPIs)
                    try
                    {
                        var key = item_src.Name;
                        if (mode == UsKAutoCopyModel.MoveSrcOne)
                        {
                            // MoveSrcOne drops the first iMoveLength characters, so "FName" with 1
                            // looks up "Name". A name shorter than iMoveLength throws, and the
                            // catch below logs it and skips that property.
                            key = key.Substring(iMoveLength);
                        }

                        // Returns null when nothing matches. Two destination properties differing
                        // only by case make this throw AmbiguousMatchException, which is logged.
                        var item_des = type_des.GetProperty(key, a); //Model的属性和类型
                        if (item_des != null)
                        {
                            PropertyInfo_SetValue(des, src, item_des, item_src);
                        }
                    }
                    catch (Exception hE1541)
                    {
                        // The catch sits inside the loop, so one failing property does not stop
                        // the rest.
                        UsKFileLogTools.AddLog(
                            KRS_Standard_Model.objectAssignmentModule + MethodBase.GetCurrentMethod().Name, hE1541);
                    }
            }
            else
            {
                //只用目标Model属性进行遍历和赋值
                var desPIs = des.GetType().GetProperties();
                var type_src = src.GetType();
                foreach (var item_des in desPIs)
                    try
                    {
                        // MoveDesOne trims the destination name and matches it against the source,
                        // so destination "DName" is filled from source "Name" when iMoveLength is
                        // 1.
                        var key = item_des.Name.Substring(iMoveLength);
                        var item_src = type_src.GetProperty(key, a); //Model的属性和类型
                        if (item_src != null)
                        {
                            PropertyInfo_SetValue(des, src, item_des, item_src);
                        }
                    }
                    catch (Exception hE1541)
                    {
                        UsKFileLogTools.AddLog(
                            KRS_Standard_Model.objectAssignmentModule + MethodBase.GetCurrentMethod().Name, hE1541);
                    }
            }
        }

        /// <summary>
        ///     赋值
        ///     NativeDataReader 需要额外分配一个变量来声明是定义:但备案没有用:仅仅用作兼容前期代码
        /// </summary>
        /// <typeparam name="Des"></typeparam>
        /// <typeparam name="Src"></typeparam>
        /// <param name="des"></param>
        /// <param name="src"></param>
        /// <param name="p_des"></param>
        /// <param name="p_src"></param>
        public static void PropertyInfo_SetValue<Des, Src>(Des des, Src src, PropertyInfo p_des, PropertyInfo p_src)
        {
            // A null source value leaves the destination untouched.
            var oValue = p_src.GetValue(src, null);
            if (oValue != null)
            {
                try
                {
                    var oType = p_des.PropertyType;
                    // Generic destination types, including Nullable<T>, get no assignment.
                    if (oType.IsGenericType) return; // 之前已经做过判定在操作层面没有进到这里过：但忍不住测一下
                    // The branch is chosen by substring search on the lower-cased full name, and
                    // the first keyword in this order wins. "System.String" hits "string" and
                    // "System.Int32" hits "int32", while a type such as System.Int64 matches none
                    // and is left unset.
                    var sFullName = oType.FullName.ToLower();
                    if (sFullName.IndexOf("string") >= 0)
                    {
                        // Strings are trimmed on copy.
                        p_des.SetValue(des, oValue.ToString().Trim(), null);
                    }
                    else if (sFullName.IndexOf("int32") >= 0)
                    {
                        p_des.SetValue(des, UsKExten.Ext_ToInt(UsKExten.Ext_IsDBNull(oValue).Trim()), null);
                    }
                    else if (sFullName.IndexOf("bool") >= 0)
                    {
                        // Goes through UsK_GetValue, so only "1" or "true" in any case gives true.
                        p_des.SetValue(des, UsK_GetValue(UsKExten.Ext_IsDBNull(oValue)), null);
                    }
                    else if (sFullName.IndexOf("datetime") >= 0)
                    {
                        p_des.SetValue(des, UsKExten.Ext_ToDateTime(UsKExten.Ext_IsDBNull(oValue)), null);
                    }
                    else if (sFullName.IndexOf("double") >= 0)
                    {
                        p_des.SetValue(des, UsKExten.Ext_ToDouble(UsKExten.Ext_IsDBNull(oValue).Trim()), null);
                    }
                    else if (sFullName.IndexOf("decimal") >= 0)
                    {
                        p_des.SetValue(des, UsKExten.Ext_ToDecimal(UsKExten.Ext_IsDBNull(oValue).Trim()), null);
                    }
                    else if (sFullName.IndexOf("single") >= 0)
                    {
                        p_des.SetValue(des, UsKExten.Ext_ToSingle(UsKExten.Ext_IsDBNull(oValue).Trim()), null);
                    }
                }
                catch (Exception hE1541)
                {
                    UsKFileLogTools.AddLog(
                        KRS_Standard_Model.objectAssignmentModule + MethodBase.GetCurrentMethod().Name, hE1541);
                }
            }
        }

        /// <summary>
        /// Same keyword dispatch as the generic overload, but with no generic-type check and no
        /// try/catch, so conversion exceptions reach the caller. Nullable types are not excluded:
        /// Nullable&lt;int&gt;'s full name contains "int32", so it takes the int branch.
        /// </summary>
        public static void PropertyInfo_SetValue(object des, PropertyInfo p_des, object value)
        {
            if (value == null) return;
            var oType = p_des.PropertyType;
            var sFullName = oType.FullName.ToLower();
            if (sFullName.IndexOf("string") >= 0)
            {
                p_des.SetValue(des, value.ToString().Trim(), null);
            }
            else if (sFullName.IndexOf("int32") >= 0)
            {
                p_des.SetValue(des, UsKExten.Ext_ToInt(UsKExten.Ext_IsDBNull(value).Trim()), null);
            }
            else if (sFullName.IndexOf("bool") >= 0)
            {
                p_des.SetValue(des, UsK_GetValue(UsKExten.Ext_IsDBNull(value)), null);
            }
            else if (sFullName.IndexOf("datetime") >= 0)
            {
                p_des.SetValue(des, UsKExten.Ext_ToDateTime(UsKExten.Ext_IsDBNull(value)), null);
            }
            else if (sFullName.IndexOf("double") >= 0)
            {
                p_des.SetValue(des, UsKExten.Ext_ToDouble(UsKExten.Ext_IsDBNull(value).Trim()), null);
            }
            else if (sFullName.IndexOf("decimal") >= 0)
            {
                p_des.SetValue(des, UsKExten.Ext_ToDecimal(UsKExten.Ext_IsDBNull(value).Trim()), null);
            }
            else if (sFullName.IndexOf("single") >= 0)
            {
                p_des.SetValue(des, UsKExten.Ext_ToSingle(UsKExten.Ext_IsDBNull(value).Trim()), null);
            }
        }


        /// <summary>
        /// Returns true only for exactly "1" or "true" in any letter case. Null, empty, " 1", "yes"
        /// and everything else give false, since nothing is trimmed.
        /// </summary>
        public static bool UsK_GetValue(string sV)
        {
            var bR = false;
            if (!string.IsNullOrEmpty(sV))
            {
                if (sV == "1")
                {
                    bR = true;
                    return bR;
                }

                if (sV.ToLower() == "true")
                {
                    bR = true;
                    return bR;
                }
            }

            return bR;
        }

        /// <summary>
        ///     自动映射 (建议使用，效率更高)
        /// </summary>
        /// <typeparam name="Des">目标对象类型</typeparam>
        /// <typeparam name="Src">源对象类型</typeparam>
        /// <param name="des">目标对象（null时直接返回，不抛异常）</param>
        /// <param name="src">源对象（null时直接返回，不抛异常）</param>
        /// <param name="mode">映射模式：NoMove / MoveSrcOne（剪掉源属性前N位匹配目标） / MoveDesOne（按源属性名原样匹配）</param>
        /// <param name="iMoveLength">剪掉的长度，默认1</param>
        public static void AutoCopyMappingV2<Des, Src>(
            Des des,
            Src src,
            UsKAutoCopyModel mode = UsKAutoCopyModel.NoMove,
            int iMoveLength = 1)
        {
            // 基本安全判断
            if (des == null || src == null)
                return;

            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

            try
            {
                // Properties come from the compile-time generic types, not the runtime objects. If
                // Src is declared as object, no properties are found and nothing is copied.
                var srcType = typeof(Src);
                var desType = typeof(Des);

                var srcProperties = srcType.GetProperties(flags);

                foreach (var srcProp in srcProperties)
                {
                    // Write-only source properties are skipped.
                    if (!srcProp.CanRead)
                        continue;

                    try
                    {
                        // The value is read before the name is mapped, so a throwing getter is
                        // logged and only that property is skipped.
                        var value = srcProp.GetValue(src);

                        // 处理属性名映射规则
                        string targetPropName = ProcessPropertyName(srcProp.Name, mode, iMoveLength);

                        if (string.IsNullOrEmpty(targetPropName))
                            continue;

                        // Case-insensitive lookup. A destination with two properties differing
                        // only by case throws AmbiguousMatchException, which the per-property
                        // catch logs.
                        var desProp = desType.GetProperty(targetPropName, flags);

                        // Read-only and missing destination properties are skipped silently.
                        if (desProp != null && desProp.CanWrite)
                        {
                            // The raw value is passed even when null, so SafeSetPropertyValue can
                            // clear reference and Nullable destinations.
                            SafeSetPropertyValue<Des>(des, desProp, value);
                        }
                    }
                    catch (Exception ex)
                    {
                        UsKFileLogTools.AddLog(
                            KRS_Standard_Model.objectAssignmentModule +
                            MethodBase.GetCurrentMethod().Name + $" 属性映射失败: {srcProp.Name}",
                            ex, LogType.DEBUG);
                        // 单个属性失败不影响整体流程
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures outside the loop, such as reading the property lists.
                UsKFileLogTools.AddLog(
                    KRS_Standard_Model.objectAssignmentModule +
                    MethodBase.GetCurrentMethod().Name,
                    ex, LogType.DEBUG);
            }
        }

        #region 私有辅助方法

        /// <summary>
        ///     根据映射模式处理源属性名
        /// </summary>
        private static string ProcessPropertyName(string originalName, UsKAutoCopyModel mode, int moveLength)
        {
            if (string.IsNullOrEmpty(originalName))
                return originalName;

            switch (mode)
            {
                case UsKAutoCopyModel.MoveSrcOne:
                    // Names no longer than moveLength are kept whole instead of emptying or
                    // throwing. With moveLength 1, "FName" gives "Name" but "F" stays "F".
                    return originalName.Length > moveLength
                        ? originalName.Substring(moveLength)
                        : originalName;

                // No trimming here, so MoveDesOne maps names exactly as NoMove does, unlike in
                // AutoCopyMapping.
                case UsKAutoCopyModel.MoveDesOne:
                    // 源属性名不变
                    return originalName;

                case UsKAutoCopyModel.NoMove:
                default:
                    return originalName;
            }
        }

        /// <summary>
        ///     安全设置属性值，自动处理空值、类型不匹配、可空类型
        /// </summary>
        private static void SafeSetPropertyValue<T>(T target, PropertyInfo prop, object value)
        {
            try
            {
                Type propType = prop.PropertyType;
                // Nullable<T> is unwrapped so that conversion targets T: for int? the value is
                // converted to int.
                bool isNullable = propType.IsGenericType &&
                                  propType.GetGenericTypeDefinition() == typeof(Nullable<>);
                Type underlyingType = isNullable ? Nullable.GetUnderlyingType(propType) : propType;

                // Null and DBNull.Value clear reference and Nullable destinations. A plain
                // value-type destination keeps its current value.
                if (value == null || value == DBNull.Value)
                {
                    if (isNullable || !propType.IsValueType)
                    {
                        prop.SetValue(target, null);
                    }

                    return;
                }

                // 尝试类型转换
                object convertedValue = SafeConvert(value, underlyingType);

                // SafeConvert returns null for blank text and some unconvertible inputs. A
                // non-nullable value-type destination is then left as it was rather than set.
                if (convertedValue != null)
                {
                    prop.SetValue(target, convertedValue);
                }
                else if (isNullable || !propType.IsValueType)
                {
                    prop.SetValue(target, null);
                }
            }
            catch (Exception ex)
            {
                // 最终兜底：避免单个属性设置失败影响整体
                UsKFileLogTools.AddLog(
                    KRS_Standard_Model.objectAssignmentModule +
                    $" 属性 {prop.Name} 赋值异常", ex, LogType.DEBUG);
            }
        }

        /// <summary>
        ///     安全类型转换，兼容大量常见场景
        /// </summary>
        private static object SafeConvert(object value, Type targetType)
        {
            if (value == null || value == DBNull.Value)
                return null;

            try
            {
                // 已经是目标类型
                if (value.GetType() == targetType)
                    return value;

                // Every check past the exact-type test works on the trimmed string form of the
                // value.
                string strValue = value.ToString()?.Trim() ?? string.Empty;

                if (string.IsNullOrWhiteSpace(strValue))
                {
                    // Whitespace-only text gives "" for string targets and null for every other
                    // type.
                    return targetType == typeof(string) ? string.Empty : null;
                }

                // ========== 字符串目标 ==========
                if (targetType == typeof(string))
                    return strValue;

                // ========== 数值类型 ==========
                if (targetType == typeof(int))
                {
                    // A decimal string is truncated toward zero, so "12.9" gives 12 and "-3.7"
                    // gives -3. Text that is not numeric gives 0, not null.
                    if (int.TryParse(strValue, out int intVal)) return intVal;
                    if (double.TryParse(strValue, out double d)) return (int)d;
                    return 0;
                }

                // short, long, double, float, decimal and byte fall back to zero when parsing
                // fails, with no decimal retry: "12.5" to long gives 0.
                if (targetType == typeof(short))
                {
                    if (short.TryParse(strValue, out short shortVal)) return shortVal;
                    return (short)0;
                }

                if (targetType == typeof(long))
                {
                    if (long.TryParse(strValue, out long longVal)) return longVal;
                    return 0L;
                }

                if (targetType == typeof(double))
                {
                    if (double.TryParse(strValue, out double doubleVal)) return doubleVal;
                    return 0.0;
                }

                if (targetType == typeof(float) || targetType == typeof(float))
                {
                    if (float.TryParse(strValue, out float floatVal)) return floatVal;
                    return 0f;
                }

                if (targetType == typeof(decimal))
                {
                    if (decimal.TryParse(strValue, out decimal decVal)) return decVal;
                    return decimal.Zero;
                }

                // ========== 布尔类型 ==========
                if (targetType == typeof(bool))
                {
                    // Accepts "true"/"false" in any case first. Then any integer counts, with
                    // non-zero as true, so "2" is true and "0" false. Finally a few fixed words
                    // are accepted, and anything else is false.
                    if (bool.TryParse(strValue, out bool boolVal)) return boolVal;

                    // 数值兼容处理
                    if (int.TryParse(strValue, out int intVal)) return intVal != 0;

                    // 中文兼容
                    string lower = strValue.ToLower();
                    return lower == "是" || lower == "开启" || lower == "1";
                }

                // ========== 日期时间 ==========
                if (targetType == typeof(DateTime))
                {
                    // Unparseable dates become DateTime.MinValue rather than null, so they are
                    // always assigned.
                    if (DateTime.TryParse(strValue, out DateTime dateVal)) return dateVal;
                    return DateTime.MinValue;
                }

                // ========== 字节类型 ==========
                if (targetType == typeof(byte))
                {
                    if (byte.TryParse(strValue, out byte byteVal)) return byteVal;
                    return (byte)0;
                }

                // ========== Guid ==========
                if (targetType == typeof(Guid))
                {
                    if (Guid.TryParse(strValue, out Guid guidVal)) return guidVal;
                    return Guid.Empty;
                }

                // ========== 枚举 ==========
                if (targetType.IsEnum)
                {
                    try
                    {
                        // IsDefined with a string is case-sensitive, so a name must match exactly
                        // before Parse runs. Numeric text is then tried as a defined value, so "2"
                        // maps to the member whose value is 2. Anything else falls back to the
                        // first entry from GetValues.
                        if (Enum.IsDefined(targetType, strValue))
                            return Enum.Parse(targetType, strValue, true);
                    }
                    catch
                    {
                    }

                    if (int.TryParse(strValue, out int enumVal) &&
                        Enum.IsDefined(targetType, enumVal))
                    {
                        return Enum.ToObject(targetType, enumVal);
                    }

                    var values = Enum.GetValues(targetType);
                    return values.Length > 0 ? values.GetValue(0) : null;
                }

                // ========== 兜底 Value 类型 ==========
                if (targetType.IsValueType)
                {
                    // Other value types go through Convert.ChangeType on the original value, not
                    // the trimmed string. On failure the type's default is returned, such as 0 or
                    // a zeroed struct.
                    try
                    {
                        return Convert.ChangeType(value, targetType);
                    }
                    catch
                    {
                        return Activator.CreateInstance(targetType);
                    }
                }

                // 引用类型强转
                if (targetType.IsAssignableFrom(value.GetType()))
                    return value;

                // 最终兜底
                try
                {
                    // ChangeType succeeds only for convertible sources; otherwise null is returned
                    // and the destination is left as it was or cleared.
                    return Convert.ChangeType(value, targetType);
                }
                catch
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected failure is logged with both type names and yields null.
                UsKFileLogTools.AddLog(
                    KRS_Standard_Model.objectAssignmentModule +
                    $" 类型转换失败 {value?.GetType().Name} -> {targetType.Name}",
                    ex, LogType.DEBUG);
                return null;
            }
        }

        #endregion
    }
}
