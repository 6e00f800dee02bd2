using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
//
// General information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyTitle("EntityDeveloper")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyProduct("MsLinq")]
[assembly: AssemblyCopyright("Copyright © 2006-2014 Devart. All rights reserved.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]		
// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]
// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("ced01279-1dd0-45ef-8f87-0d735ddea7c7")]
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyVersion("6.7.965.0")]
[assembly: AssemblyFileVersion("6.7.965.0")]
[assembly: AssemblyInformationalVersion("6.7.965.0")]
