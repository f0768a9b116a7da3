/*
 * Writes an exception as a JSON object made of the public properties its own type adds beyond
 * System.Exception. When that object cannot be serialized, it writes the exception's ToString()
 * text as a JSON string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class ExceptionToErrorDetailsJsonConverter : JsonConverter<Exception>
    {
        public override Exception Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }

        public override void Write(Utf8JsonWriter writer, Exception value, JsonSerializerOptions options)
        {
            // Properties declared on Exception itself, such as StackTrace, are left out, while a
            // property added by a subclass, such as ArgumentException.ParamName, is kept.
            var publicInstanceProperties = value.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead)
                .Where(p => p.DeclaringType != typeof(Exception));

            var errorDetails = new Dictionary<string, object>();
            foreach (var prop in publicInstanceProperties)
            {
                // With no DictionaryKeyPolicy in the options, the CLR name is kept as it is, e.g.
                // ParamName.
                var propertyName = options.DictionaryKeyPolicy?.ConvertName(prop.Name) ?? prop.Name;

                // A getter that throws, an indexer (GetValue is given no index arguments), or a
                // second property mapped to a key already taken makes this block throw; that entry
                // is then dropped and the loop goes on.
                try
                {
                    var propertyValue = prop.GetValue(value);
                    errorDetails.Add(propertyName, propertyValue);                
                }
                catch
                {
                    // Not all properties can be accessed in all contexts, just ignore it in that case.
                }
              
            }
            
            // The trial run happens before anything is written, so a failure cannot leave the
            // writer holding a half-written object.
            if (IsSerializable(errorDetails, options))
            {
                JsonSerializer.Serialize(writer, errorDetails, options);    
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }

        private static bool IsSerializable(Dictionary<string, object> errorDetails, JsonSerializerOptions options)
        {
            try
            {
                // The output is thrown away and only whether serialization throws matters, so on
                // success the details are serialized twice.
                JsonSerializer.Serialize(errorDetails, options);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
