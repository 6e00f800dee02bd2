/*
 * Wraps a System.Data command behind the Reporting Services IDbCommand interface. Most members
 * forward to the command returned by GetDbCommand, converting enums by numeric value. The wrapper
 * caches a parameter collection wrapper and a transaction wrapper. SaveCommand and RestoreCommand
 * capture and reapply the command text and parameters as a pair. ExtractProcedureParameters
 * temporarily empties the command's parameters and then puts them back.
 */
namespace Devart.Data.ReportingServices {
    using Microsoft.ReportingServices.DataProcessing;
    using System;
    using System.Collections;
    using ParameterDirection = System.Data.ParameterDirection;

    internal partial class DbCommandWrapper : BaseDataWrapper, IDbCommand {
        protected internal DbCommandWrapper(System.Data.IDbCommand command) : base(command) {
        }

        string IDbCommand.CommandText {
            get {
                return GetDbCommand().CommandText;
            }
            set {
                GetDbCommand().CommandText = value;
            }
        }

        int IDbCommand.CommandTimeout {
            get {
                return GetDbCommand().CommandTimeout;
            }
            set {
                GetDbCommand().CommandTimeout = value;
            }
        }

        /// <summary>
        /// Both directions cast by numeric value, so members correspond only where the two enums
        /// share values.
        /// </summary>
        CommandType IDbCommand.CommandType {
            get {
                return (CommandType) GetDbCommand().CommandType;
            }
            set {
                GetDbCommand().CommandType = (System.Data.CommandType) value;
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards; SaveCommand reads this cached field, so
        /// it expects Parameters to have been accessed when the command has parameters.
        /// </summary>
        IDataParameterCollection IDbCommand.Parameters {
            get {
                if (parameterCollection == null) {
                    parameterCollection = this.CreateParameterCollection();
                }
                return parameterCollection;
            }
        }

        IDbTransaction IDbCommand.Transaction {
            get {
                return transactionWrapper;
            }
            set {
                // Only TransactionWrapper values are accepted, and the underlying transaction is
                // pushed to the wrapped command so both stay in step.
                transactionWrapper = (TransactionWrapper) value;
                GetDbCommand().Transaction = transactionWrapper.GetUnderlyingTransaction();
            }
        }

        public virtual void Cancel() {
            // Cancel is forwarded only when a connection exists and is neither Closed nor Broken;
            // otherwise the call does nothing.
            if (GetDbCommand() != null && GetDbCommand().Connection != null && System.Data.ConnectionState.Closed != GetDbCommand().Connection.State && System.Data.ConnectionState.Broken != GetDbCommand().Connection.State) {
                GetDbCommand().Cancel();
            }
        }

        protected System.Data.CommandBehavior ConvertBehavior(CommandBehavior behavior) {
            // SingleResult is mapped to Default; every other value is cast by number.
            if (CommandBehavior.SingleResult == behavior) {
                return System.Data.CommandBehavior.Default;
            }
            return (System.Data.CommandBehavior) behavior;
        }

        public virtual IDataParameter CreateParameter() {
            return new DataParameter(GetDbCommand().CreateParameter());
        }

        protected virtual ParameterCollectionWrapper CreateParameterCollection() {
            return new ParameterCollectionWrapper(GetDbCommand().Parameters);
        }

        protected override void Dispose(bool disposing) {
            transactionWrapper = null;
            parameterCollection = null;
            base.Dispose(disposing);
        }

        public virtual IDataReader ExecuteReader(CommandBehavior behavior) {
            return new DataReaderWrapper(GetDbCommand().ExecuteReader(this.ConvertBehavior(behavior)));
        }

        /// <summary>
        /// Returns null for non-stored-procedure commands. Otherwise it keeps the Input and
        /// InputOutput entries found in the collection after the text is reassigned, then restores
        /// the saved parameters in their original order.
        /// </summary>
        protected virtual ArrayList ExtractProcedureParameters() {
            System.Data.IDbCommand command = GetDbCommand();
            if (System.Data.CommandType.StoredProcedure != command.CommandType) {
                return null;
            }
            ArrayList result = new ArrayList();
            ArrayList savedParameters = new ArrayList(command.Parameters.Count);
            string commandText;
            foreach (System.Data.IDataParameter originalParameter in command.Parameters) {
                savedParameters.Add(originalParameter);
            }
            command.Parameters.Clear();
            commandText = command.CommandText;
            // For "[proc]" the text becomes "proc" and is then set back to "[proc]", so the
            // command text ends unchanged.
            if (commandText.Length >= 2 && '[' == commandText[0] && ']' == commandText[commandText.Length - 1]) {
                command.CommandText = commandText.Substring(1, commandText.Length - 2);
            }
            if (command.CommandText != commandText) {
                command.CommandText = commandText;
            }
            IEnumerator derivedEnumerator = command.Parameters.GetEnumerator();
            while (derivedEnumerator.MoveNext()) {
                System.Data.IDataParameter derivedParameter = (System.Data.IDataParameter) derivedEnumerator.Current;
                if (derivedParameter.Direction == System.Data.ParameterDirection.Input || derivedParameter.Direction == System.Data.ParameterDirection.InputOutput) {
                    result.Add(derivedParameter);
                }
            }
            command.Parameters.Clear();
            IEnumerator savedEnumerator = savedParameters.GetEnumerator();
            while (savedEnumerator.MoveNext()) {
                System.Data.IDataParameter savedParameter = (System.Data.IDataParameter) savedEnumerator.Current;
                command.Parameters.Add(savedParameter);
            }
            return result;
        }

        /// <summary>
        /// Counterpart of SaveCommand. When count is 0 the list is not read, so the null list
        /// SaveCommand produces is accepted; otherwise every item must be a DataParameter.
        /// </summary>
        protected internal virtual void RestoreCommand(ArrayList parameters, int count, string commandText) {
            System.Data.IDbCommand command = GetDbCommand();
            command.CommandText = commandText;
            command.Parameters.Clear();
            if (0 != count) {
                IEnumerator enumerator = parameters.GetEnumerator();
                while (enumerator.MoveNext()) {
                    DataParameter parameter = (DataParameter) enumerator.Current;
                    command.Parameters.Add(parameter.GetParameter());
                }
            }
        }

        protected internal virtual void SaveCommand(out ArrayList parameters, out int count, out string commandText) {
            System.Data.IDbCommand command = GetDbCommand();
            count = (command.Parameters == null) ? 0 : command.Parameters.Count;
            // The text is captured before any rewrite so that RestoreCommand can put it back.
            commandText = string.Copy(command.CommandText);
            // When there are no parameters, the out list is null rather than empty.
            if (0 == count) {
                parameters = null;
                return;
            }
            parameters = new ArrayList(count);
            ParameterCollectionWrapper.ParameterCollectionEnumerator enumerator = parameterCollection.GetParameterEnumerator();
            while (enumerator.MoveNext()) {
                DataParameter parameter = enumerator.GetCurrentParameter();
                parameters.Add(parameter);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Data.IDbCommand GetDbCommand() {
            return (System.Data.IDbCommand) UnderlyingObject;
        }
    }
}
