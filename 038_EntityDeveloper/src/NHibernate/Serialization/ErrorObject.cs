namespace EntityDeveloper.NHibernate.Serialization {
    /// <summary>
    /// Provides Error Object class
    /// </summary>
    public class ErrorObject {
        /// <summary>
        /// Plain holder for a type and an optional name; neither value is checked for null.
        /// </summary>
        private string name;
        private string type;

        /// <summary>
        /// Create an instance of <see cref="ErrorObject" />
        /// </summary>
        /// <param name="type">Type identify</param>        
        public ErrorObject(string type) {
            // Name stays null when this constructor is used.
            this.Type = type;
        }

        /// <summary>
        /// Create an instance of <see cref="ErrorObject"/>
        /// </summary>
        /// <param name="type">Type identify</param>
        /// <param name="name">name value</param>
        public ErrorObject(string type, string name) {
            this.Type = type;
            this.Name = name;
        }

        /// <summary>
        /// Get or set a name value of Error Object
        /// </summary>
        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Get or set a type value of Error Object
        /// </summary>
        public string Type {
            get { return this.type; }
            set { this.type = value; }
        }
    }
}
