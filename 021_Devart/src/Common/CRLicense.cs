/*
 * Holds the result of a license check as a License object: the key, application name, runtime flag
 * and an error code, plus a readable error message resolved through the shared LicenseValidator at
 * construction. All values are set in the constructor and only read afterwards.
 */
using System.ComponentModel;

namespace Devart.Common
{
    internal class CRLicense : License
    {
        #region Private fields

        private string licenseKey;
        private string appName;
        private string errorMessage;
        private bool isRuntimeLicense = false;
        internal int errorCode = 0;
        /// <summary>
        /// Keeps the errorMessage argument as passed, while the errorMessage field holds the text
        /// resolved from it and the error code.
        /// </summary>
        internal string runTimeString = "";

        #endregion

        #region Constructor

        public CRLicense(string key, string name, bool isRuntime, int errorCode, string errorMessage)
        {
            // An empty key is stored as null, so a key of "" makes LicenseKey return null.
            if (key == "")
                this.licenseKey = null;
            else
                this.licenseKey = key;
            this.appName = name;
            isRuntimeLicense = isRuntime;
            this.errorCode = errorCode;
            runTimeString = errorMessage;
            // The message is resolved once here, and ErrorMessage returns this stored text.
            this.errorMessage = LicenseValidator.SingletoneInstance.GetErrorMessage(errorCode, errorMessage);
        }

        #endregion

        #region License implementation

        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
        }
    
        public override string LicenseKey
        {
            get { return licenseKey; }
        }

        #endregion

        /// <summary>
        ///  Provides information of Application Name
        /// </summary>
        public string ApplicationName
        {
            get { return appName; }
        }
        /// <summary>
        ///  Provides information of license error.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        /// <summary>
        ///  Provides information is license runtime.
        /// </summary>
        public bool IsRunTimeLicense
        {
            get { return isRuntimeLicense; }
        }
    }
}
