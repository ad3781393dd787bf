namespace HelpBuilderPro.ClassReference.XmlDoc
{
    using System;
    using System.Text;
    using System.IO;
	using PackageExplorer.Code;
	
    /// <summary>
    /// One example loaded from a sample file. Failures are reported through Exception instead of
    /// being thrown, so callers must check it before reading the other members.
    /// </summary>
    public sealed class XmlDocExample
    {
	    string		_filePath;
	    string		_exampleDescription;
	    string[]	_categories;
	    string		_exampleCode;
	    string		_language;

	    public const string CSStartRegion = "// Start: ";
	    public const string CSEndRegion = "// End Region";
	    public const string VBStartRegion = "' Start: ";
	    public const string VBEndRegion = "' End Region";

		const string SampleCodeDirName = "SampleCode";			

		const string CSExampleDescription = "// Example Description : ";
		const string CSExampleCategories = "// Example Categories : ";
		const string CSMainCodeRegion = "// Main Code";
		const string CSEndMainCodeRegion = "// End Main Code";
		const string CSUsing = "using ";

		const string VBExampleDescription = "' Example Description : ";
		const string VBMainCodeRegion = "' Main Code";
		const string VBEndMainCodeRegion = "' End Main Code";
		const string VBImports = "Imports ";

		// few snippets
		const string RN = "\r\n";
		/// <summary>
		/// Goes between the collected using/Imports lines and the code, giving a blank line, "...",
		/// then another blank line.
		/// </summary>
		const string UsingDirectivesSeparator = "\r\n...\r\n\r\n";

		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}

        /// <summary>
        /// Gets a description of the example.
        /// </summary>
        public string ExampleDescription
		{
			get { return _exampleDescription; }
			set { _exampleDescription = value; }
		}

        /// <summary>
        /// Gets a list of categories that the example applies to.
        /// </summary>
        public string[] Categories
		{
			get { return _categories; }
			set { _categories = value; }
		}

        /// <summary>
        /// Gets the example of code.
        /// </summary>
        public string ExampleCode
		{
			get { return _exampleCode; }
			set { _exampleCode = value; }
		}

        /// <summary>
        /// Gets the language code.
        /// </summary>
        public string Language
		{
			get { return _language; }
			set { _language = value; }
		}

		public Exception Exception { get; set; }

		// used to load examples for comments and code-generation. 
		//		'sampleCodeDirectoryName' is path to directory to where 'examplefile' is located
		//		'examplefile' - is the file name without the language extension, optionally followed by a region name, in example "file#RegionName" '#' is delimiter between region name and filename
		internal static XmlDocExample GetCodeExample(string sampleCodeDirectoryName, string exampleFile, bool csharp)
		{
			int iAt, iAt2;

			// strip: "example#RegionName" -> "example"
			int iPos = exampleFile.LastIndexOf('#');
			string Lang = csharp ? "CS" : "VB";
			string exampleDescription = null;

			// strip "#RegionName" to "RegionName" and remove "#" part of filename in "exampleFile"
			string regionName;
			// Only the last '#' splits, so "a#b#Run" reads file "a#b" and region "Run".
			if (iPos != -1)
			{
				regionName = exampleFile.Substring(iPos + 1);
				exampleFile = exampleFile.Substring(0, iPos);
			}
			else
				regionName = null;

			// Example: directory "C:\S", file "Foo" and C# give "C:\S\CS\Foo.CS".
			string filePath = sampleCodeDirectoryName + "\\" + Lang + "\\" + exampleFile + "." + Lang;
			string exampleContents;

			// open the example file and store it's contents in "exampleContents"
			XmlDocExample example = new XmlDocExample();
			// A read failure returns an example that holds only Exception.
			try
			{
				using (StreamReader tr = new StreamReader(filePath))
				{
					exampleContents = tr.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				example.Exception = e;
				return example;
			}
			
			if (csharp)
			{
				try
				{
					iAt = exampleContents.IndexOf(CSExampleCategories, StringComparison.Ordinal);
					if (iAt != -1)
					{
						// Marker lines must end in CRLF. With no CRLF after the marker iAt2 is -1,
						// Substring throws, and the error is returned in Exception.
						iAt2 = exampleContents.IndexOf(RN, iAt, StringComparison.Ordinal);
						string categories = exampleContents.Substring(iAt + CSExampleCategories.Length, iAt2 - iAt - CSExampleCategories.Length);
						// Parts are not trimmed, so "A, B" gives "A" and " B".
						example.Categories = categories.Split(',', ';');
					}
				}
				catch (Exception e)
				{
					example.Exception = e;
					return example;
				}

				try
				{
					iAt = exampleContents.IndexOf(CSExampleDescription, StringComparison.Ordinal);
					if (iAt != -1)
					{
						iAt2 = exampleContents.IndexOf(RN, iAt, StringComparison.Ordinal);
						// The description is escaped for XML. '&' goes first so the entities added
						// for '<' and '>' are not escaped again.
						exampleDescription = exampleContents.Substring(iAt + CSExampleDescription.Length, iAt2 - iAt - CSExampleDescription.Length).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
					}
				}
				catch (Exception e)
				{
					example.Exception = e;
					return example;
				}
			}
			else
			{
				try
				{
					// VB files carry no categories, and their description is optional because the
					// later description check applies to C# only.
					iAt = exampleContents.IndexOf(VBExampleDescription, StringComparison.Ordinal);
					if (iAt != -1)
					{
						iAt2 = exampleContents.IndexOf(RN, iAt, StringComparison.Ordinal);
						exampleDescription = exampleContents.Substring(iAt + VBExampleDescription.Length, iAt2 - iAt - VBExampleDescription.Length).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
					}
				}
				catch (Exception e)
				{
					example.Exception = e;
					return example;
				}
			}
			
			StringBuilder sb, fsb;
			if (regionName != null)
			{
				sb = new StringBuilder();
				fsb = new StringBuilder();

				// VB/CS: in case a region was specified, only get code from this region

				// skip: "// Start: exampleName" and until comma (,) or until finds beggining of line
				string start = (csharp ? CSStartRegion : VBStartRegion) + regionName;
				// Each form requires the name to be followed by a space, comma or CRLF, so region
				// "Foo" does not match "// Start: FooBar".
				iAt = exampleContents.IndexOfAny(new string[] { start + " ", start + ",", start + RN });
				if (iAt != -1)
				{
					// search for ","
					string description = null;
					iAt += start.Length;

					// remove example name and line-ending chars
					for (; iAt < exampleContents.Length; iAt++)
					{
						// Skips the commas and spaces after the region name.
						if (exampleContents[iAt] != ',' && exampleContents[iAt] != ' ')
							break;
					}

					// The rest of the marker line becomes the region description. Blank lines
					// after it are skipped. The loop stops at the start of the first non-blank
					// line and leaves its indentation for RemoveIndents to measure.
					while (iAt < exampleContents.Length)
					{
						if (exampleContents[iAt] == '\n')
						{
							if (description == null)
								description = fsb.ToString().Trim();

							iAt++;

							// skip spaces and tabs
							int next = iAt;
							while (exampleContents[next] == ' ' || exampleContents[next] == '\t')
								next++;
							
							// found a line that is not empty
							if (exampleContents[next] != '\r' && exampleContents[next] != '\n')
								break;
						}

						if (description == null)
							fsb.Append(exampleContents[iAt]);

						iAt++;
					}

					// find the end of the region
					int i2 = iAt;
					// Each nested Start marker raises the depth, so an inner End Region does not
					// close the outer region. With no matching End, i2 runs to the end of the
					// file.
					int iNestLevel = 1;
					for (; i2 < exampleContents.Length; i2++)
					{
						if (exampleContents.Compare(csharp ? CSStartRegion : VBStartRegion, i2, false))
							iNestLevel++;
						else if (exampleContents.Compare(csharp ? CSEndRegion : VBEndRegion, i2, false))
						{
							iNestLevel--;
							if (iNestLevel == 0)
								break;
						}
					}

					// append code
					sb.Append(RemoveRegions(RemoveIndents(exampleContents.Substring(iAt, i2 - iAt))));
					example.ExampleCode = sb.ToString();

					// A region description replaces the file description only when it is not
					// blank.
					if (!string.IsNullOrWhiteSpace(description))
						exampleDescription = description;
				}
				else
				{
					example.Exception = new Exception(string.Format("Region '{0}' not found in '{1}'.", regionName, filePath));
					return example;
				}
			}
			else
			{
				// get ending for main code region
				iAt	= exampleContents.IndexOf(csharp ? CSMainCodeRegion : VBMainCodeRegion, StringComparison.Ordinal);
				if (iAt == -1)
				{
					example.Exception = new Exception(string.Format("Unable to find CS Main Code Region \"{0}\" in {1}", CSMainCodeRegion, filePath));
					return example;
				}

				// ignore length of "// Main Code\r\n"
				iAt		+= csharp ? CSMainCodeRegion.Length : VBMainCodeRegion.Length;
				// Adding RN.Length steps over the CRLF so the code starts on the line after the marker.
				iAt		= exampleContents.IndexOf(RN, iAt, StringComparison.Ordinal) + RN.Length;
				
				// get end of region
				iAt2	= exampleContents.IndexOf(csharp ? CSEndMainCodeRegion : VBEndMainCodeRegion, StringComparison.Ordinal);
				if (iAt2 == -1)
				{
					example.Exception = new Exception(string.Format("Unable to find CS End Main Code Region \"{0}\" in {1}", CSEndMainCodeRegion, filePath));
					return example;
				}

				example.ExampleCode = exampleContents.Substring(iAt, iAt2 - iAt);
			}

			// C# examples must have a file description.
			if (csharp && exampleDescription == null)
			{
				example.Exception = new Exception(string.Format("{0} example does not have description ({1}).", filePath, CSExampleDescription));
				return example;
			}

			example.ExampleDescription = exampleDescription;
			example.FilePath = filePath;
			example.Language = Lang;

			// remove code regions
			example.ExampleCode = RemoveRegions(RemoveIndents(example.ExampleCode)).TrimEnd();

			// add using directives
			sb = new StringBuilder();
			// Only lines before the first "namespace" ("Namespace" for VB) are scanned for
			// directives; a file with none, such as a VB module, is scanned whole.
			int iNamespace = exampleContents.IndexOf(csharp ? "namespace" : "Namespace", StringComparison.Ordinal);
			using (StringReader sr = new StringReader(iNamespace == -1 ? exampleContents : exampleContents.Substring(0, iNamespace)))
			{
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					// && binds tighter than ||, so the Microsoft.VisualBasic filter applies to VB
					// Imports lines only.
					if (csharp && line.StartsWith(CSUsing, StringComparison.Ordinal)
						|| !csharp && line.StartsWith(VBImports, StringComparison.Ordinal) && line.IndexOf("Microsoft.VisualBasic", StringComparison.Ordinal) == -1)
					{
						sb.Append(line + RN);
					}
				}
			}
			// Example: a single "using System;" line puts "using System;\r\n\r\n...\r\n\r\n"
			// before the code.
			if (sb.Length > 0)
				sb.Append(UsingDirectivesSeparator);
			example.ExampleCode = sb + example.ExampleCode;
			return example;
		}

		/// <summary>
		/// Drops every line that contains a start or end marker of either language anywhere in it,
		/// not only at the start.
		/// </summary>
		public static string RemoveRegions(string code)
		{
			StringBuilder sb = new StringBuilder();
			using (StringReader r = new StringReader(code))
			{
				string line;
				while ((line = r.ReadLine()) != null)
				{
					if (line.IndexOf(CSStartRegion, StringComparison.Ordinal) == -1
						&& line.IndexOf(CSEndRegion, StringComparison.Ordinal) == -1
						&& line.IndexOf(VBStartRegion, StringComparison.Ordinal) == -1
						&& line.IndexOf(VBEndRegion, StringComparison.Ordinal) == -1)
					{
						sb.AppendLine(line);
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Tabs become four spaces first. The first line's leading-space count is the indent, and
		/// every later CRLF-separated line loses up to that many leading spaces.
		/// Example: with a first line "    a", a later line "        b" becomes "    b" and "  c"
		/// becomes "c". Lines that start with no space are kept whole.
		/// </summary>
		public static string RemoveIndents(string content)
		{
			content = content.Replace("\t", "    ");
			int p = 0, p2, len = content.Length;
			char c;
			while (p++ < len)
				if ((c = content[p - 1]) != ' ' && c != '\t')
					break;
			// Example: for "  x" this leaves p at 2.
			p--;

			var sb = new StringBuilder();
			p2 = p;
			do
			{
				int idx = content.IndexOf(RN, p2, StringComparison.Ordinal);
				if (idx == -1)
				{
					sb.Append(content.Substring(p2));
					break;
				}

				sb.Append(content.Substring(p2, idx - p2 + RN.Length));
				p2 = idx + RN.Length;
				if (p2 >= content.Length)
					break;
				for (int skipped = 0; skipped < p && p2 < len && content[p2] == ' '; skipped++)
					p2++;

			} while (p2 < content.Length);
			// Trim also removes leading and trailing blank lines.
			return sb.ToString().Trim();
		}
    }
}
