// Stands in for Easy Save 2's ES2Types: how a value is written to and read from a save file.
using System.Text.Json;

namespace ES2Types
{
    public static class ES2Type
    {
        public static JsonElement Write<T>(T value)
        {
            return JsonSerializer.SerializeToElement(value);
        }

        public static T Read<T>(JsonElement element)
        {
            return element.Deserialize<T>();
        }
    }
}
