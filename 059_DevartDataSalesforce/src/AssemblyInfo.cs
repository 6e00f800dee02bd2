using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

[assembly: AssemblyTitle("Devart.Data.Salesforce.Design.dll")]
[assembly: AssemblyDescription("dotConnect for Salesforce is an ADO.NET Data Provider for accessing the Salesforce Database. Developed for Visual Studio .NET, dotConnect for Salesforce offers high performance and reliable access to the Salesforce Database and all cloud applications built on it. Framework 3.5 SP1 designtime assembly")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyProduct("dotConnect for Salesforce")]
[assembly: AssemblyCopyright("Copyright 2002-2022 Devart")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]		

// Version information for an assembly consists of the following four values:
[assembly: AssemblyVersion("5.1.10.0")]
[assembly: AssemblyInformationalVersion("5.1.10+76323b4e8910c067e40b39c99f7080484bd9327e")]
