#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

#endregion

namespace FenbeTro.CLR
{
  /// <summary>
  /// Tree of name/value keys read from nested text. Sub-keys are indexed by name, and enumeration
  /// yields KeyValuePair&lt;string, VdfKey&gt;.
  /// </summary>
  public class VdfKey : IEnumerable, IDisposable
  {
    #region Private members

    protected string m_name;
    protected string m_value;
    protected Dictionary<string, VdfKey> m_subKeys;

    #endregion


    #region Constructor and destructor

    public VdfKey(string name, string value) : this()
    {
      try
      {
        m_name = name;
      }
      catch
      {
        Dispose();
        throw;
      }
      try
      {
        m_value = value;
      }
      catch
      {
        Dispose();
        throw;
      }
    }

    public VdfKey(string name) : this()
    {
      try
      {
        m_name = name;
      }
      catch
      {
        Dispose();
        throw;
      }
    }

    public VdfKey()
    {
      m_name = "";
      m_value = "";
      m_subKeys = new Dictionary<string, VdfKey>();
    }

    #endregion
    
    #region Public functions

    /// <summary>
    /// Gets or sets the value of the specified subkey
    /// </summary>
    /// <param name="key">The key to find.</param>
    /// <returns>The value of the subkey</returns>
    public string this[string key]
    {
      get
      {
        // A missing subkey throws KeyNotFoundException; the setter never adds one.
        return m_subKeys[key].m_value;
      }
      set
      {
        m_subKeys[key].m_value = value;
      }
    }

    /// <summary>
    /// Name of key
    /// </summary>
    public string Name
    {
      get { return m_name; }
    }

    /// <summary>
    /// Value of key
    /// </summary>
    public string Value
    {
      get { return m_value; }
      set { m_value = value; }
    }

    /// <summary>
    /// Gets all the keys under this key.
    /// </summary>
    public Dictionary<string, VdfKey> Keys
    {
      get { return m_subKeys; }
    }

    /// <summary>
    /// Reads the file into this key.
    /// </summary>
    public void load(string path)
    {
      int lineNum = 0;
      using (StreamReader stream = new StreamReader(path))
      {
        load(stream, ref lineNum);
      }
    }

    #endregion

    #region Public IEnumerable overrides

    public virtual IEnumerator GetEnumerator()
    {
      return m_subKeys.GetEnumerator();
    }
    #endregion

    #region Protected functions
    /// <summary>
    /// Reads lines until a "}" or the end of the stream. lineNum counts consumed lines, but not the
    /// line holding the closing "}", since the break skips the increment.
    /// </summary>
    protected void load(StreamReader stream, ref int lineNum)
    {
      List<string> parts;
      VdfKey key = null;
      if (!stream.EndOfStream)
      {
        do
        {
          string line = stream.ReadLine();
          parts = parseLine(line);

          // A "{" must be alone on its line. A name and "{" on the same line give two parts and
          // are stored as a value "{". A "{" with no name before it opens a key under "".
          if (parts.Count == 1)
          {
            if (parts[0].Contains("{"))
            {
              if (key == null)
              {
                key = new VdfKey();
            
                m_subKeys.Add("", key);
              }
              key.load(stream, ref lineNum);
            }
            else if (parts[0].Contains("}"))
            {
              break;
            }
            else
            {
              key = new VdfKey(parts[0]);
            
              // Dictionary.Add throws ArgumentException on a duplicate name at the same level.
              m_subKeys.Add(parts[0], key);
            }
          }
          else if (parts.Count > 1)
          {
            key = new VdfKey(parts[0], parts[1]);
          
            m_subKeys.Add(parts[0], key);
          }

          lineNum++;
        } while (!stream.EndOfStream);

      }
    }

    /// <summary>
    /// Keeps only text inside quotes, plus braces outside quotes as their own parts; other text is
    /// dropped. Example: "size" "12" gives [size, 12]. An unclosed quote's text is discarded. A
    /// "//" or "/*" outside quotes ends the line.
    /// </summary>
    private List<string> parseLine(string line)
    {
      List<string> parts = new List<string>();

      bool capTxt = false;
      string token = "";
      int idx = 0;
      if (0 < line.Length)
      {
        do
        {
            char character = line[idx];
            if (character == '"')
            {
            if (capTxt)
            {
                parts.Add(token);
                token = "";
                capTxt = false;
            }
            else capTxt = true;
            }
            else if (character == '{')
            {
                if (capTxt) token += '{';
                else parts.Add("{");
            }
            else if (character == '}')
            {
                if (capTxt) token += '}';
                else parts.Add("}");
            }
            else if (capTxt)
            {
                token += character;
            }
            else if (character == '/' && idx + 1 < line.Length && (line[idx + 1] == '/' || line[idx + 1] == '*'))
            {
                break;
            }

            idx++;
        } while (idx < line.Length);

      }

      return parts;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Sub-keys are removed but not disposed themselves.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_subKeys.Clear();

        m_name = "";
        m_value = "";
      }
    }

    public void Dispose()
    {
      // call the dispose method with true to tell it that we want it to actually dispose disposable objects
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
