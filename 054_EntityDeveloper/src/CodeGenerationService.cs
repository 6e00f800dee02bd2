/*
 * Runs template generation for a ContextModel and keeps the model's list of generated files in
 * step with the output. Generate calls BeforeGeneration, turns templates into output files, and
 * when saving first removes stale files from the previous run (except when scaffolding), then
 * records the new list through Save, and ends with AfterGeneration. Subclasses override Save and
 * CleanUp to touch the disk. CompareGeneratedFiles decides when two entries are the same file,
 * both for cleanup and for scaffolding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using EntityDeveloper.TemplateEngine;
using System.Runtime.CompilerServices;

namespace EntityDeveloper
{
	public class CodeGenerationService
	{
		public CodeGenerationService(ContextModel model)
		{
			Model = model;
		}

		public ContextModel Model { get; private set; }
		public bool Scaffolding { get; set; }

		protected void Generate(bool save)
		{
			Generate(save, null);
		}

		protected void Generate(bool save, IEnumerable<ModelTemplate> templates)
		{
			BeforeGeneration();
			var generateResult = InternalGenerate(templates);

			if (save)
			{
				if (!Scaffolding)
					CleanUp(Model.Settings.GeneratedFiles, generateResult.OfType<GeneratedFile>().ToList());
				Save(generateResult);
			}

			AfterGeneration();
		}

		protected virtual void BeforeGeneration()
		{
		}

		protected virtual List<OutputFile> InternalGenerate(IEnumerable<ModelTemplate> templates)
		{
			var outputFiles = ModelActionProvider.TranslateTemplates(Model, Services.GetActionProvider(Model).ImplicitTemplateReferences, templates);
			// The ToList copy lets entries be removed from outputFiles inside the loop. An output
			// with no file name is dropped if its source is blank, and otherwise aborts
			// generation.
			foreach(var errFile in outputFiles.Where(f => string.IsNullOrEmpty(f.FileName)).ToList())
			{
				if (string.IsNullOrEmpty(errFile.Source.ToString().Trim()))
					outputFiles.Remove(errFile);
				else
					throw new EDApplicationException(
						"The following error has occurred when attempting to save the results provided by the generation template: the filename for generation result output is not defined.");
			}
			return outputFiles;
		}

		protected virtual void Save(List<OutputFile> outputFiles)
		{
			if (Scaffolding)
			{
				var generatedFiles = Model.Settings.GeneratedFiles;
				// The filter is lazy, so each check sees entries added earlier in the loop. If two
				// outputs are both named A.cs, only the first is added.
				var newFiles = outputFiles.Where(x => !generatedFiles.Exists(y => CompareGeneratedFiles(y, x)));
				foreach (var newFile in newFiles)
				{
					// Only the file name, parent, overwrite mode and output location are recorded;
					// the generated source is not kept.
					var file = new GeneratedFile
					{
						FileName = newFile.FileName,
						ParentFileName = newFile.ParentFileName,
						OverwriteMode = newFile.OverwriteMode,
						OutputInfo = new OutputInfo
						{
							DestinationFolder = newFile.OutputInfo.DestinationFolder,
							Project = newFile.OutputInfo.Project,
							ProjectFolder = newFile.OutputInfo.ProjectFolder
						}
					};
					generatedFiles.Add(file);
				}
			}
			else
			{
				// Outside scaffolding, the list is replaced wholesale by this run's outputs.
				Model.Settings.GeneratedFiles.Clear();

				//Save new generated files list
				Model.Settings.GeneratedFiles.AddRange(outputFiles.ToList().ConvertAll(f => new GeneratedFile
				{
					FileName = f.FileName,
					ParentFileName = f.ParentFileName,
					OverwriteMode = f.OverwriteMode,
					OutputInfo = new OutputInfo
					{
						DestinationFolder = f.OutputInfo.DestinationFolder,
						Project = f.OutputInfo.Project,
						ProjectFolder = f.OutputInfo.ProjectFolder
					}
				}));
			}
		}

		/// <summary>
		/// An existing file is rewritten as UTF-8 after its read-only flag is cleared (Overwrite),
		/// or handed to CodeMerger (Merge). Any other mode leaves it untouched. A new file gets its
		/// directory created first.
		/// </summary>
		protected virtual void Save(string fileName, StringBuilder source, OverwriteMode overwriteMode)
		{
			if (File.Exists(fileName))
			{
				switch (overwriteMode)
				{
					case OverwriteMode.Overwrite:
						ModelUtils.CleanReadOnlyAttribute(fileName);
						File.WriteAllText(fileName, source.ToString(), Encoding.UTF8);
						break;
					case OverwriteMode.Merge:
						var merger = new CodeMerger();
						merger.Merge(source.ToString(), fileName);
						break;
				}
			}
			else
			{
				var dir = Path.GetDirectoryName(fileName);
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				File.WriteAllText(fileName, source.ToString(), Encoding.UTF8);
			}
		}

		protected virtual void CleanUp(List<GeneratedFile> previosFiles, List<GeneratedFile> newFiles)
		{
			foreach (var previousFile in previosFiles)
			{
				var file = newFiles.Where(f => CompareGeneratedFiles(previousFile, f)).FirstOrDefault();
				// A previous file is removed only if no new output matches it and it was in
				// Overwrite mode, so merged files survive.
				if (file == null && previousFile.OverwriteMode == OverwriteMode.Overwrite)
					CleanUp(previousFile);
			}
		}

		protected virtual bool CompareGeneratedFiles(GeneratedFile file1, GeneratedFile file2)
		{
			// Identity is the file name alone, compared case-insensitively; subclasses may add
			// more criteria.
			return string.Compare(file1.FileName, file2.FileName, StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		/// <summary>
		/// The base does nothing; subclasses delete the file here.
		/// </summary>
		protected virtual void CleanUp(GeneratedFile file)
		{
			
		}

		protected void DeleteFile(string fileName)
		{
			if (File.Exists(fileName))
			{
				try
				{
					var attributes = File.GetAttributes(fileName);
					// The XOR clears the read-only bit, and only runs when that bit is set. Any
					// failure while deleting is swallowed, so the file may remain.
					if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						File.SetAttributes(fileName, attributes ^ FileAttributes.ReadOnly);
					File.Delete(fileName);
				}
				catch (Exception)
				{
				}
			}
		}

		protected virtual void AfterGeneration()
		{
		}
	}
}
