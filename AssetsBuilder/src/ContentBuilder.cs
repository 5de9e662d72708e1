using System;
using System.IO;

using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;

namespace AssetsBuilder
{
	/// <summary> Builds assets in process through a project made in memory that imports the XNA content pipeline (XNA 2.0 to 3.1) </summary>
	class ContentBuilder
	{
		ProjectRootElement m_ProjectRoot;
		ProjectItemGroupElement m_Items;

		public ContentBuilder(BuildTarget p_BuildTarget, XnaVersion p_XnaVersion, string p_OutputPath)
		{
			string lVersion = ((int)p_XnaVersion / 10) + "." + ((int)p_XnaVersion % 10);

			m_ProjectRoot = ProjectRootElement.Create();
			m_ProjectRoot.AddImport("$(MSBuildExtensionsPath)\\Microsoft\\XNA Game Studio\\v" + lVersion + "\\Microsoft.Xna.GameStudio.ContentPipeline.targets");

			ProjectPropertyGroupElement lProperties = m_ProjectRoot.AddPropertyGroup();
			lProperties.AddProperty("XnaPlatform", XnaPlatform(p_BuildTarget));
			lProperties.AddProperty("XnaFrameworkVersion", "v" + lVersion);
			lProperties.AddProperty("OutputPath", Path.GetFullPath(p_OutputPath));

			m_Items = m_ProjectRoot.AddItemGroup();
		}

		/// <summary> The content pipeline's name for a build target </summary>
		public static string XnaPlatform(BuildTarget p_BuildTarget)
		{
			return p_BuildTarget == BuildTarget.XBox ? "Xbox 360" : p_BuildTarget.ToString();
		}

		/// <summary> Adds an asset; a null importer or processor leaves the pipeline's choice </summary>
		public void Add(string p_Path, string p_Name, string p_Importer, string p_Processor)
		{
			ProjectItemElement lItem = m_Items.AddItem("Compile", p_Path);
			lItem.AddMetadata("Name", p_Name);
			if (p_Importer != null)
			{
				lItem.AddMetadata("Importer", p_Importer);
			}
			if (p_Processor != null)
			{
				lItem.AddMetadata("Processor", p_Processor);
			}
		}

		/// <summary> Builds all the assets; null on success, else the build's errors </summary>
		public string Build()
		{
			ErrorLogger lLogger = new ErrorLogger();
			ProjectCollection lCollection = new ProjectCollection();
			ProjectInstance lProject = new Project(m_ProjectRoot, null, null, lCollection).CreateProjectInstance();

			bool lSuccess = lProject.Build(new ILogger[] { lLogger });

			if (lSuccess)
			{
				return null;
			}
			return lLogger.Errors.Count > 0 ? string.Join("\n", lLogger.Errors) : "Build failed";
		}
	}
}
