// Stands in for Easy Save 2's ES2Types: the value types a save file can hold and how each is written.
using System;
using System.Text.Json;

namespace ES2Types
{
    public static class ES2Type
    {
        static readonly Type[] Supported = { typeof(int), typeof(float), typeof(double), typeof(bool), typeof(string), typeof(DateTime) };

        public static JsonElement Write<T>(T value)
        {
            Check(typeof(T));
            return JsonSerializer.SerializeToElement(value);
        }

        public static T Read<T>(JsonElement element)
        {
            Check(typeof(T));
            return element.Deserialize<T>();
        }

        static void Check(Type type)
        {
            if (Array.IndexOf(Supported, type) < 0)
            {
                throw new NotSupportedException("Easy Save 2 cannot save a " + type.Name);
            }
        }
    }
}
