/*
 * Holds one fixed GUID as a static read-only field for use elsewhere in the shell.
 */
using System;
using VelneNo.Syntax;
using VelneNo.Editor;
using Devart.Shell.Controls;

namespace Devart.Shell.Vs
{
	internal class GuidList
	{
		public static readonly Guid TextEditorPopup = new Guid("84F96DFF-6A15-4a59-89E5-4C5A184479FE");
	}
}
