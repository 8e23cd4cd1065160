// Stands in for Easy Save 2's ES2Types: the value types a save file can hold and how each is written.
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
