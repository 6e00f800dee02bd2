/*
 * Command ids and the command-set GUID that SalesforceDataViewCommandHandler compares against to
 * pick out New Query and Browse Data.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Data.Salesforce.Vs.DDEX
{
    static class SalesforceDataViewCommands //DataViewCommands
    {
        // Fields
        public const int cmdidNewQuery = 13608;

        public const int cmdidBrowseData = 12384;

        public static readonly Guid guidDataCmdSet = new Guid("501822E1-B5AF-11d0-B4DC-00A0C91506EF");

    }
}
