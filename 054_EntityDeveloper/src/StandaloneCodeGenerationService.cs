using System;
using System.Collections.Generic;
using System.IO;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper
{
	/// <summary>
	/// Writes generated output to disk, placing each file relative to the model file's directory.
	/// Save writes every output file, then the XML mapping files, and only then lets the base
	/// record the new file list. Cleanup deletes stale files at the same resolved paths.
	/// </summary>
	public class StandaloneCodeGenerationService : CodeGenerationService
	{
		public StandaloneCodeGenerationService(ContextModel model)
			: base(model)
		{
		}

		public void Generate(bool save)
		{
			base.Generate(save);
		}

		protected override void Save(List<OutputFile> outputFiles)
		{
			outputFiles.ForEach(f => Save(GetFullFileName(f), f.Source, f.OverwriteMode));

			Services.GetModelSerializer(Model).SaveXmlMappingFiles();

			base.Save(outputFiles);
		}

		protected override void CleanUp(GeneratedFile file)
		{
			DeleteFile(GetFullFileName(file));
		}

		/// <summary>
		/// Two entries match only if both their resolved destination folders and their file names
		/// match case-insensitively. An empty folder is compared as an empty string.
		/// </summary>
		protected override bool CompareGeneratedFiles(GeneratedFile file1, GeneratedFile file2)
		{
			var dir1 = !string.IsNullOrEmpty(file1.OutputInfo.DestinationFolder) ? ModelUtils.GetFullFileName(file1.OutputInfo.DestinationFolder, Path.GetDirectoryName(Model.FullFileName)) : "";
			var dir2 = !string.IsNullOrEmpty(file2.OutputInfo.DestinationFolder) ? ModelUtils.GetFullFileName(file2.OutputInfo.DestinationFolder, Path.GetDirectoryName(Model.FullFileName)) : "";
			return string.Compare(dir1, dir2, StringComparison.InvariantCultureIgnoreCase) == 0 && base.CompareGeneratedFiles(file1, file2);
		}

		public string GetFullFileName(GeneratedFile file)
		{
			// A destination folder is resolved by ModelUtils.GetFullFileName, using the model
			// file's directory as the base. Without a folder, the file goes straight into the
			// model's directory; for example, a model at C:\M\a.edml with file X.cs gives
			// C:\M\X.cs.
			if (!string.IsNullOrEmpty(file.OutputInfo.DestinationFolder))
			{
				var destDir = ModelUtils.GetFullFileName(file.OutputInfo.DestinationFolder, Path.GetDirectoryName(Model.FullFileName));
				return Path.Combine(destDir, file.FileName);
			}

			return Path.Combine(Path.GetDirectoryName(Model.FullFileName), file.FileName);
		}
	} 
}
