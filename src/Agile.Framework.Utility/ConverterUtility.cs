/*
 * Extension methods for arrays, lists and strings used by the binding and page helpers. They cover
 * membership tests, joining, set-like merging and removal of list items, and conversion of text to
 * a primitive type chosen by its name. Parse is the core of the conversion path. Split builds on
 * Parse to turn a delimited string into a typed list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Agile.Framework.Utility
{
    public static class ConverterUtility
    {
        #region Static Methods

        /// <summary>
        /// Compares each element with Equals and counts every match, so the whole array is scanned
        /// even after a hit. An empty array gives false.
        /// </summary>
        public static bool Contains<T>(this T[] array, T item)
        {
            return array.Where(a => a.Equals(item)).Count() > 0;
        }

        /// <summary>
        /// Appends each item followed by the separator, then cuts the trailing separator, e.g. [1,
        /// 2, 3] with ", " gives "1, 2, 3". An empty list gives an empty string.
        /// </summary>
        public static string Join<T>(this IList<T> list, string separator)
        {
            StringBuilder sb = new StringBuilder();

            foreach (T t in list)
            {
                sb.AppendFormat("{0}{1}", t, separator);
            }

            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - separator.Length, separator.Length);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Adds each target item the source does not yet hold, in target order. The check sees
        /// items added earlier, so a value repeated in the target is added once, e.g. [1,2] merged
        /// with [2,3,3] becomes [1,2,3].
        /// </summary>
        public static void Merge<T>(this IList<T> sourceList, IList<T> targetList)
        {
            foreach (T item in targetList)
            {
                if (!sourceList.Contains(item))
                {
                    sourceList.Add(item);
                }
            }
        }

        /// <summary>
        /// Picks the conversion by the type's simple Name, so only these primitive types and String
        /// are known. Any other type, including a nullable one whose Name is "Nullable`1", returns
        /// null. Each TryParse sets its out value to the default on failure, so bad or null text
        /// yields 0, false, '\0' or DateTime.MinValue instead of an error. Parsing follows the
        /// current culture.
        /// </summary>
        public static object Parse(this System.Type type, string value)
        {
            object newValue = null;

            switch (type.Name)
            {
                case "Boolean":
                    bool boolValue = false;
                    bool.TryParse(value, out boolValue);
                    newValue = boolValue;
                    break;
                case "Byte":
                    byte byteValue = 0;
                    byte.TryParse(value, out byteValue);
                    newValue = byteValue;
                    break;
                case "Char":
                    char charValue = ' ';
                    char.TryParse(value, out charValue);
                    newValue = charValue;
                    break;
                case "DateTime":
                    System.DateTime datetimeValue = new System.DateTime();
                    System.DateTime.TryParse(value, out datetimeValue);
                    newValue = datetimeValue;
                    break;
                case "Decimal":
                    decimal decimalValue = 0;
                    decimal.TryParse(value, out decimalValue);
                    newValue = decimalValue;
                    break;
                case "Double":
                    double doubleValue = 0;
                    double.TryParse(value, out doubleValue);
                    newValue = doubleValue;
                    break;
                case "Int16":
                    short shortValue = 0;
                    short.TryParse(value, out shortValue);
                    newValue = shortValue;
                    break;
                case "Int32":
                    int intValue = 0;
                    int.TryParse(value, out intValue);
                    newValue = intValue;
                    break;
                case "Int64":
                    long longValue = 0;
                    long.TryParse(value, out longValue);
                    newValue = longValue;
                    break;
                case "Single":
                    float floatValue = 0;
                    float.TryParse(value, out floatValue);
                    newValue = floatValue;
                    break;
                case "String":
                    // Returned as is, so null text stays null.
                    newValue = value;
                    break;
                case "SByte":
                    sbyte sbyteValue = 0;
                    sbyte.TryParse(value, out sbyteValue);
                    newValue = sbyteValue;
                    break;
                case "UInt16":
                    ushort ushortValue = 0;
                    ushort.TryParse(value, out ushortValue);
                    newValue = ushortValue;
                    break;
                case "UInt32":
                    uint uintValue = 0;
                    uint.TryParse(value, out uintValue);
                    newValue = uintValue;
                    break;
                case "UInt64":
                    ulong ulongValue = 0;
                    ulong.TryParse(value, out ulongValue);
                    newValue = ulongValue;
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Removes one occurrence from the source for each target item, e.g. [1,1,2] minus [1]
        /// leaves [1,2], and [1,1,2] minus [1,1] leaves [2]. Target items not in the source are
        /// ignored.
        /// </summary>
        public static void Remove<T>(this IList<T> sourceList, IList<T> targetList)
        {
            foreach (T item in targetList)
            {
                if (sourceList.Contains(item))
                {
                    sourceList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Splits the string and converts each piece to T with Parse. A piece that fails to parse
        /// becomes T's default, e.g. "1,x,3" split on "," as int gives [1,0,3].
        /// </summary>
        public static IList<T> Split<T>(this string s, string[] separator, System.StringSplitOptions options)
        {
            IList<T> result = new List<T>();

            string[] array = s.Split(separator, options);

            foreach (string a in array)
            {
                T item = (T)typeof(T).Parse(a);

                if (item != null)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the list into a new array through an intermediate List.
        /// </summary>
        public static T[] ToArray<T>(this IList<T> list)
        {
            return list.ToList().ToArray();
        }

        #endregion
    }
}
