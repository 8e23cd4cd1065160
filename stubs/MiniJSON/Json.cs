// Stands in for MiniJSON: Json.Serialize, handed on to System.Text.Json.
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
