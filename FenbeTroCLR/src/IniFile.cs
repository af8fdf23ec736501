/*
 * Parses ini-style text into an ordered list of named sections, each a string-to-string map. Load
 * reads the file line by line, fills the section currently open and appends it to the list when
 * the next header or the end of file arrives. Both indexers create and store an empty entry when
 * nothing matches, so reading also changes the data. A new IniFile starts with a single "Global"
 * section, which Load replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace FenbeTro.CLR
{
	/// <summary>
    /// A class that represents a section in a ini-style config file.
    /// The section is a collection of key-value pairs.
    /// </summary>
    public class IniSection : IEnumerable, IDisposable
    {
        private Dictionary<string, string> m_values;
		private string m_name;
        
        public IniSection(string name)
        {
            m_values = new Dictionary<string,string>();
			m_name = name;
        }

		public virtual IEnumerator GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		/// <summary>
		/// Reading a missing key stores it with an empty value, so lookups grow the section; keys
		/// are compared case-sensitively.
		/// </summary>
		public string this[string key]{
			get{
				if (!m_values.ContainsKey(key))
				{
					m_values.Add(key, "");
				}
				return m_values[key];
			}
			set{
				m_values[key] = value;
			}
		}

		public string Name{
			get{
				return m_name;
			}
			set{
				m_name = value;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
    /// A class which loads ini-style config files.
    /// </summary>
    public class IniFile : IEnumerable, IDisposable
    {
        private List<IniSection> m_sections;

        public IniFile(string file)
        {
			m_sections = new List<IniSection>();
            m_sections.Add(new IniSection("Global"));
            Load(file);
        }

		public IniFile()
		{
			m_sections = new List<IniSection>();
            m_sections.Add(new IniSection("Global"));
		}

		/// <summary>
		/// Linear, case-sensitive search where the first section with the name wins; a miss appends
		/// and returns a new empty section.
		/// </summary>
		public IniSection this[string sectionName]
		{
			get
			{
				foreach (IniSection section in m_sections)
                {
                    if(section.Name == sectionName)
                    {
                        return section;
                    }
                }
				IniSection newSection = new IniSection(sectionName);
                m_sections.Add(newSection);
                return newSection;
			}
		}
        
        public void Set(string key, string value)
        {
            // Targets the first section in the list: "Global" on a new object, or after Load the
            // section holding lines before the first header.
            m_sections[0][key] = value;
        }
        
        public void Set(string section, string key, string value)
        {
            bool sectionFound = false;
            foreach (IniSection s in m_sections)
            {
                if(s.Name == section)
                {
                    s[key] = value;
                    sectionFound = true;
                    break;
                }
            }
            if(!sectionFound)
            {
                IniSection s = new IniSection(section);
                s[key] = value;
                m_sections.Add(s);
            }
        }
		
		public void Load(string file)
        {
            int lineNumber = 0;
            string line;
			string trimmedLine;
            IniSection currentSection = new IniSection("Global");
            char[] trimChars = " ".ToCharArray();
            int bracketStart;
            int bracketEnd;
            string sectionName = "";
            
            // Checked before clearing, so a missing file leaves the current sections untouched.
            if(!File.Exists(file))
            {
                throw(new FileNotFoundException("File not found", file));
            }
            
            m_sections.Clear();

            StreamReader reader = null;
            try
            {
                reader = File.OpenText(file);
                while(!reader.EndOfStream)
                {
					line = reader.ReadLine();
					trimmedLine = line;

                    // Ignoring comments of type: ;comment
					if (line.Contains(";"))
						trimmedLine = line.Substring(0, line.IndexOf(';'));

                    // Text from the first ';' on was already cut and the split is at the first
                    // '=', so a value may contain '=' but not ';'. For "name = Bob ; note" the key
                    // is "name" and the value "Bob ", since only leading spaces are stripped from
                    // values.
                    if(trimmedLine.Contains("="))
                    {
						int equalsIndex = trimmedLine.IndexOf('=');
                        string key = trimmedLine.Substring(0, equalsIndex);
                        string value = trimmedLine.Substring(equalsIndex + 1);
                        
                        key = key.TrimStart(trimChars);
                        key = key.TrimEnd(trimChars);
                        value = value.TrimStart(trimChars);                        
                        
                        if(key.Length == 0)
                            throw(new Exception("Parsing Error: Zero Length Key @ line# " + lineNumber + " [" + line + "] in file " + file));
                            
                        currentSection[key] = value;
                    }
                    else if(trimmedLine.Contains("[") && trimmedLine.Contains("]"))
                    {
						// For "[Net]" the first '[' and ']' are at 0 and 4, so Substring(1, 3)
						// gives "Net"; text outside the brackets is ignored.
						bracketStart = trimmedLine.IndexOf("[");
						bracketEnd = trimmedLine.IndexOf("]");
                        if(bracketStart > bracketEnd)
                            throw(new Exception("Parsing Error: Bracket Order Error @ line# " + lineNumber + " [" + line + "] in file " + file));
                        sectionName = trimmedLine.Substring(bracketStart + 1, bracketEnd - bracketStart - 1);
                        
                        // The previous section is appended only when a new header starts, which
                        // keeps file order; a name repeated in the file gets a second entry, but
                        // lookups by name return the first.
                        this.m_sections.Add(currentSection);
                        
                        if(sectionName.Length == 0)
                            throw(new Exception("Parsing Error: Zero Length SectionName @ line# " + lineNumber + " [" + line + "] in file " + file));
                            
                        currentSection = new IniSection(sectionName);
					
                    }
                    lineNumber++;
                }
                // Appends the last open section, so after a successful Load the list is never
                // empty.
                this.m_sections.Add(currentSection);
                reader.Close();
            }
            catch(Exception e)
            {
                if (reader != null) reader.Close();
                // Every failure in the loop, the parsing errors above included, is rewrapped with
                // the zero-based line count and kept as InnerException.
                throw(new Exception("Parsing Error: Unknown Exception while parsing line# " + lineNumber + " in file " + file, e));
            }
        }

		public virtual IEnumerator GetEnumerator()
		{
			return m_sections.GetEnumerator();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Only the list is cleared; sections already handed out stay usable.
                m_sections.Clear();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}
