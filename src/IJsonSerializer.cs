/*
 * Converts objects to JSON text and back, either untyped, to a runtime Type or to a generic type.
 */
using System;

namespace Bellanor.Core
{
    public interface IJsonSerializer
    {
        string Serialize(object obj, bool indented);
        object Deserialize(string json);
        object Deserialize(string json, Type type);
        T Deserialize<T>(string json);
    }
}
