/*
 * Gives Type objects for the System.Text.Json and Newtonsoft.Json document and token types. Each
 * one is looked up by its full name with TypeHelpers.GetFakeType the first time it is read, and
 * the result is kept in a static field after that.
 */
using System;

namespace EntityDeveloper
{
    public static class JsonTypes
    {
        /// <summary>
        /// Public constant for code that needs the name rather than the Type; the property below
        /// passes it to GetFakeType unchanged.
        /// </summary>
        public const string JsonDocumentTypeName = "System.Text.Json.JsonDocument";

        private static Type _JsonDocument;
        public static Type JsonDocument
        {
            get
            {
                // A null result is not kept, so GetFakeType is called again on each later read
                // until it returns a value. The same pattern holds for the other three properties.
                if (_JsonDocument == null)
                    _JsonDocument = TypeHelpers.GetFakeType(JsonDocumentTypeName);

                return _JsonDocument;
            }
        }
        public const string JsonElementTypeName = "System.Text.Json.JsonElement";

        private static Type _JsonElement;
        public static Type JsonElement
        {
            get
            {
                if (_JsonElement == null)
                    _JsonElement = TypeHelpers.GetFakeType(JsonElementTypeName);

                return _JsonElement;
            }
        }

        public const string JTokenTypeName = "Newtonsoft.Json.Linq.JToken";

        private static Type _JToken;
        public static Type JToken
        {
            get
            {
                if (_JToken == null)
                    _JToken = TypeHelpers.GetFakeType(JTokenTypeName);

                return _JToken;
            }
        }
        public const string JObjectTypeName = "Newtonsoft.Json.Linq.JObject";

        private static Type _JObject;
        public static Type JObject
        {
            get
            {
                if (_JObject == null)
                    _JObject = TypeHelpers.GetFakeType(JObjectTypeName);

                return _JObject;
            }
        }
    }
}
