/*
 * Holds a query string and turns it into generated source: CreateCode picks the C# or VB builder
 * that each subclass supplies, and subclasses may extend the base namespace list.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper {
  public abstract class QueryInvoker {
    private string query;

    public QueryInvoker(string query) {
      this.query = query;
    }

    /// <summary>
    /// Any language value other than CS or VB leaves the switch without returning and throws
    /// NotSupportedException.
    /// </summary>
    public string CreateCode(ModelLanguage language) {
      switch (language) {
        case ModelLanguage.CS:
          return CreateCsCode();
        case ModelLanguage.VB:
          return CreateVbCode();
      }
      throw new NotSupportedException("Model language is not supported.");
    }

    protected virtual List<string> GetNamespaces() {
      // Builds a new list on each call, so an override can add to the base result without changing
      // what other callers get.
      return new List<string>(20) {
                  "System", 
                  "System.Collections.Generic", 
                  "System.ComponentModel", 
                  "System.Data", 
                  "System.Linq", 
                  "System.Text", 
                  "System.Data.Common", 
                  "System.Collections", 
                  "System.Reflection"
                };
    }

    protected abstract string CreateCsCode();

    protected abstract string CreateVbCode();

    public string Query {
      get { return query; }
    }
  }
}
