/*
 * Compares two objects by value using reflection. AreEqual handles nulls, runtime types and same
 * references first. It then uses Equals for primitives and strings, compares arrays and
 * single-argument generic enumerables element by element, and hands everything else to
 * AreObjectsEqual. AreObjectsEqual reads each field of the type and passes every pair of values
 * back into AreEqual, so the two methods recurse through the whole object graph. A per-thread list
 * of the pairs currently being compared is shared by those recursive calls: each call pushes its
 * pair before reading fields and pops it afterwards, which is what stops reference cycles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RenriRix.Utils.QPD
{
    /// <summary>
    /// A helper class to compare two objects by value.
    /// </summary>
    public class CompareUtils
    {
        /// <summary>
        /// Stack of (source, target) pairs whose fields are being compared on the current thread.
        /// ThreadStatic gives each thread its own list, so parallel comparisons do not see each
        /// other's pairs.
        /// </summary>
        [ThreadStatic]
        private static List<KeyValuePair<object, object>> comparing;

        /// <summary>
        /// Checks if two objects are equal by value.
        /// </summary>
        /// <param name="first">The first object to compare.</param>
        /// <param name="second">The second object to compare.</param>
        /// <returns>True if objects are equal.</returns>
        public static bool AreEqual(object first, object second)
        {
            // True when both or neither are null. For example, null and "x" give true == false,
            // which is false, and the method stops at the next check.
            bool isEqual = first == null == (second == null);

            if (!isEqual)
            {
                return false;
            }

            if (first == null && second == null)
            {
                return true;
            }

            // Both are non-null here, so GetType is safe. Runtime types must match exactly, so a
            // List<int> and an int[] holding the same numbers are unequal.
            Type firstType = first.GetType();
            Type secondType = second.GetType();

            isEqual &= firstType.Equals(secondType) && (first == null) == (second == null);

            // The reference check lets the same instance pass without inspection. Two separately
            // boxed value types are different references even with equal contents, so they go on
            // to the branches below.
            if (isEqual && first != null && first != second)
            {
                // Primitives and strings use their own Equals, so 3 and 3 are equal and "a" and
                // "A" are not.
                if (firstType.IsPrimitive || firstType == typeof(string))
                {
                    isEqual = first.Equals(second);
                }
                else if (firstType.IsArray || (firstType.IsGenericType && first is IEnumerable))
                {
                    // For an array the element type comes from the array type, and a generic
                    // enumerable takes its one type argument. Only the CLR type name is switched
                    // on below, so int[] gives "Int32".
                    Type elementType = null;
                    if (firstType.IsArray)
                    {
                        elementType = firstType.GetElementType();
                    }
                    if (firstType.IsGenericType)
                    {
                        elementType = firstType.GetGenericArguments().Single();
                    }

                    dynamic firstEnumerable;
                    dynamic secondEnumerable;

                    // Known element types are compared with a typed SequenceEqual, which uses each
                    // type's default equality. Two int[] {1, 2} instances are equal, {1, 2}
                    // against {1, 2, 3} is not, and a double NaN element equals a NaN element.
                    // These cases return at once.
                    switch (elementType.Name)
                    {
                        case "char":
                        case "Char":
                            firstEnumerable = (IEnumerable<char>)first;
                            secondEnumerable = (IEnumerable<char>)second;

                            return Enumerable.SequenceEqual<char>(firstEnumerable, secondEnumerable);
                        case "byte":
                        case "Byte":
                            firstEnumerable = (IEnumerable<byte>)first;
                            secondEnumerable = (IEnumerable<byte>)second;

                            return Enumerable.SequenceEqual<byte>(firstEnumerable, secondEnumerable);
                        case "short":
                        case "Int16":
                            firstEnumerable = (IEnumerable<short>)first;
                            secondEnumerable = (IEnumerable<short>)second;

                            return Enumerable.SequenceEqual<short>(firstEnumerable, secondEnumerable);
                        case "int":
                        case "Int32":
                            firstEnumerable = (IEnumerable<int>)first;
                            secondEnumerable = (IEnumerable<int>)second;

                            return Enumerable.SequenceEqual<int>(firstEnumerable, secondEnumerable);
                        case "long":
                        case "Int64":
                            firstEnumerable = (IEnumerable<long>)first;
                            secondEnumerable = (IEnumerable<long>)second;

                            return Enumerable.SequenceEqual<long>(firstEnumerable, secondEnumerable);
                        case "UInt16":
                            var firstEnumerableUShorts = (IEnumerable<ushort>)first;
                            var secondEnumerableUShorts = (IEnumerable<ushort>)second;

                            return Enumerable.SequenceEqual(firstEnumerableUShorts, secondEnumerableUShorts);
                        case "uint":
                        case "UInt32":
                            var firstEnumerableUInts = (IEnumerable<uint>)first;
                            var secondEnumerableUInts = (IEnumerable<uint>)second;

                            return Enumerable.SequenceEqual(firstEnumerableUInts, secondEnumerableUInts);
                        case "UInt64":
                            var firstEnumerableULongs = (IEnumerable<ulong>)first;
                            var secondEnumerableULongs = (IEnumerable<ulong>)second;

                            return Enumerable.SequenceEqual(firstEnumerableULongs, secondEnumerableULongs);
                        case "float":
                        case "Single":
                            var firstEnumerableFloats = (IEnumerable<float>)first;
                            var secondEnumerableFloats = (IEnumerable<float>)second;

                            return Enumerable.SequenceEqual(firstEnumerableFloats, secondEnumerableFloats);
                        case "double":
                        case "Double":
                            var firstEnumerableDoubles = (IEnumerable<double>)first;
                            var secondEnumerableDoubles = (IEnumerable<double>)second;

                            return Enumerable.SequenceEqual(firstEnumerableDoubles, secondEnumerableDoubles);
                        case "decimal":
                        case "Decimal":
                            var firstEnumerableDecimals = (IEnumerable<decimal>)first;
                            var secondEnumerableDecimals = (IEnumerable<decimal>)second;

                            return Enumerable.SequenceEqual(firstEnumerableDecimals, secondEnumerableDecimals);
                        case "string":
                        case "String":
                            var firstEnumerableStrings = (IEnumerable<string>)first;
                            var secondEnumerableStrings = (IEnumerable<string>)second;

                            return Enumerable.SequenceEqual(firstEnumerableStrings, secondEnumerableStrings);
                        default:
                            // Any other element type is boxed into object arrays so the lengths
                            // can be compared first and the elements walked by index. The loop
                            // stops at the first unequal pair.
                            object[] firstObjects = (first as IEnumerable).Cast<object>().ToArray();
                            object[] secondObjects = (second as IEnumerable).Cast<object>().ToArray();

                            isEqual &= firstObjects.Length == secondObjects.Length;

                            for (int i = 0; i < firstObjects.Length && isEqual; i++)
                            {
                                // An element pair passes if both are the same reference or both
                                // are null, or if both are non-null and match field by field. One
                                // null and one non-null element fails, since neither part of the
                                // test holds.
                                isEqual &= firstObjects[i] == secondObjects[i] || (firstObjects[i] != null && secondObjects[i] != null && AreObjectsEqual(firstObjects[i], secondObjects[i]));
                            }

                            return isEqual;
                    }
                }
                else
                {
                    // Anything that is neither an array nor a generic collection, including enums,
                    // decimals and structs, is compared field by field.
                    isEqual &= AreObjectsEqual(first, second);
                }
            }

            // Reached for type mismatches, reference-equal objects and the primitive, string and
            // field-by-field branches.
            return isEqual;
        }

        /// <summary>
        /// Checks if objects are equal by comparing all of their fields.
        /// </summary>
        /// <param name="source">The source object to compare.</param>
        /// <param name="target">The target object to compare.</param>
        /// <returns>True, if objects are equal.</returns>
        private static bool AreObjectsEqual(object source, object target)
        {
            // Callers pass two non-null objects, because GetType is called on both before any null
            // check.
            if (source == target)
            {
                return true;
            }

            // Objects of different runtime types, such as elements of two different subclasses in
            // one list, are unequal.
            if (!source.GetType().Equals(target.GetType()))
            {
                return false;
            }

            if (source == null && target == null)
            {
                return true;
            }

            if (source == null || target == null)
            {
                return false;
            }

            // Created lazily because a ThreadStatic field starts null on each thread.
            if (comparing == null)
            {
                comparing = new List<KeyValuePair<object, object>>();
            }

            // A pair already being compared further up the stack is assumed equal here; any
            // difference is still found by that outer comparison.
            if (comparing.Any(p => ReferenceEquals(p.Key, source) && ReferenceEquals(p.Value, target)))
            {
                return true;
            }

            // Pushed before the fields are read so that a nested call reaching the same pair can
            // see it. For example, with A.next = B, B.next = A, A2.next = B2 and B2.next = A2,
            // comparing A to A2 pushes (A, A2) and then (B, B2). The next field leads back to (A,
            // A2), which is found and counted as equal.
            comparing.Add(new KeyValuePair<object, object>(source, target));
            try
            {
                // Public, non-public and static fields are all read. A static field is read from
                // the same storage for both objects.
                FieldInfo[] fields = source.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                foreach (FieldInfo field in fields)
                {
                    object firstValue = field.GetValue(source);
                    object secondValue = field.GetValue(target);

                    // Each field value goes back through AreEqual, so the comparison goes as deep as
                    // the object graph. A cycle of references between objects stops at a pair that
                    // is already being compared.
                    if (!AreEqual(firstValue, secondValue))
                    {
                        // The first differing field ends the comparison, and the finally block
                        // still pops this pair.
                        return false;
                    }
                }
            }
            finally
            {
                // Calls nest, so this call's pair is the last entry. Removing it here, even after
                // an early return or an exception, keeps the list holding only the pairs still on
                // the call stack.
                comparing.RemoveAt(comparing.Count - 1);
            }

            // An object with no fields, such as an instance of an empty class, compares equal to
            // any other instance of its type.
            return true;
        }
    }
}
