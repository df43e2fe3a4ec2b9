// Replacements for the infrastructure extensions that CommonClass and ConvertTask import:
// DeepClone (a deep copy of a [Serializable] object graph, field by field, since BinaryFormatter is
// gone from this runtime) and EnsureRange (clamp).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Apowersoft.Infrastructure.Extension
{
    public static class ObjectExtension
    {
        /// <summary>
        /// Copies every object of the graph that obj roots, as serializing and deserializing it
        /// would: shared references stay shared, [NonSerialized] fields are left at their default,
        /// and a type that is not [Serializable] is refused.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            return (T)Clone(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Clone(object obj, Dictionary<object, object> copies)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive || obj.GetType().IsEnum)
            {
                return obj;
            }
            object copy;
            if (copies.TryGetValue(obj, out copy))
            {
                return copy;
            }
            Type type = obj.GetType();
            if (!type.IsSerializable)
            {
                throw new SerializationException("Type '" + type.FullName + "' is not marked as serializable.");
            }
            if (obj is Array array)
            {
                var clone = (Array)array.Clone();
                copies[obj] = clone;
                for (int i = 0; i < array.Length; i++)
                {
                    clone.SetValue(Clone(array.GetValue(i), copies), i);
                }
                return clone;
            }
            copy = RuntimeHelpers.GetUninitializedObject(type);
            copies[obj] = copy;
            for (; type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized)
                    {
                        field.SetValue(copy, Clone(field.GetValue(obj), copies));
                    }
                }
            }
            return copy;
        }
    }
}

namespace Zenvitor.Infrastructure.Extension
{
    public static class ComparableExtension
    {
        /// <summary>The value, kept within min..max.</summary>
        public static T EnsureRange<T>(this T value, T min, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
        }
    }
}
